/*
 * Turns a card's tutorial script into a queue of tap and drag-and-drop commands.
 * ParseTutorialLogic splits the script into quote-delimited tokens, BuildCommandsQueue scans them
 * for keywords, and the Find methods resolve ID tokens to entity objects. The commands are
 * returned without being run.
 */
using System.Linq;
using System.Collections.Generic;

public class TutorialParser
{
    public Queue<TutorialCommand> ParseAndExecuteCardTutorial(CardComponent cardComponent)
    {
        var entityComponents = cardComponent.GetCurrentCardEntities();

        cardComponent.currentCard.isTutorialUsed = true;

        var commands = BuildCommandsQueue(entityComponents, cardComponent.currentCard.tutorialLogic);

        return commands;
    }

    private Queue<TutorialCommand> BuildCommandsQueue(List<EntityComponent> entityComponents, string tutorialLogic)
    {
        string[] commandArray = ParseTutorialLogic(tutorialLogic);

        Queue<TutorialCommand> commandQueue = new Queue<TutorialCommand>();

        // The loop advances one token at a time, so argument tokens are also tested as keywords.
        // Example: tap 'b1' drop 'a' to 'c' tokenizes to tap, b1, drop, a, to, c, which yields a
        // tap on b1 and a drop from a to c.
        for (int i = 0; i < commandArray.Length; ++i)
        {
            if (commandArray[i].ToLower() == "tap")
            {
                TapCommand tapCommand = FindTapObjectWithID(commandArray[i + 1], entityComponents);

                commandQueue.Enqueue(tapCommand);
            }
            else if (commandArray[i].ToLower() == "drop" && commandArray[i + 2].ToLower() == "to")
            {
                DragNDropCommand dropCommand = FindDropObjectsWithID(commandArray[i + 1], commandArray[i + 3], entityComponents);
                commandQueue.Enqueue(dropCommand);                
            }
        }

        return commandQueue;
    }

    private TapCommand FindTapObjectWithID(string id, List<EntityComponent> entityComponentsList)
    {
        TapCommand tapCommand = new TapCommand();

        foreach (EntityComponent entityComponent in entityComponentsList)
        {
            // Matching is exact and case-sensitive, the last matching entity wins, and Source
            // stays null when none matches.
            if (entityComponent.entity.id == id)
            {
                tapCommand.Source = entityComponent.gameObject;
            }
        }

        return tapCommand;
    }

    private DragNDropCommand FindDropObjectsWithID(string sourceID, string destinationID, List<EntityComponent> entityComponentsList)
    {
        DragNDropCommand dropCommand = new DragNDropCommand();

        foreach (EntityComponent entityComponent in entityComponentsList)
        {
            if (entityComponent.entity.id == sourceID)
            {
                dropCommand.Source = entityComponent.gameObject; 
            }
            else if (entityComponent.entity.id == destinationID)
            {
                dropCommand.Destination = entityComponent.gameObject;
            }
        }

        return dropCommand;
    }

    private string[] ParseTutorialLogic(string logic)
    {
        // The script is split on single quotes if any appear, otherwise on double quotes.
        string[] resultParsedStrings = logic.Split(logic.Contains("'") ? '\'' : '\"');

        for (int i = 0; i < resultParsedStrings.Length; ++i)
        {
            string curStr = resultParsedStrings[i];

            curStr = curStr.Replace("\n", string.Empty);
            curStr = curStr.Replace("\r", string.Empty);

            // Spaces are stripped only from pieces with a leading or trailing space, such as the
            // gaps between quoted IDs.
            if (curStr.StartsWith(" ") || curStr.EndsWith(" "))
            {
                curStr = curStr.Replace(" ", string.Empty);
            }

            resultParsedStrings[i] = curStr;

            if (string.IsNullOrEmpty(curStr))
            {
                // Drops the empty piece and steps i back so the shifted next piece is not skipped;
                // ToArray runs at once, so the captured i is still current.
                resultParsedStrings = resultParsedStrings.Where((source, index) => index != i).ToArray();
                --i;
            }
        }

        return resultParsedStrings;
    }
}
