/*
 * Owns the match-3 session. Init publishes the object as Instance, copies the raw chance lists
 * from settings, creates the score counter, rolls the per-level random values and builds a new
 * game field. The field's own Init reads Instance and the rolled values, so both must be in place
 * before CreateGameField. ReInit repeats the roll and replaces the field.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Match3Logic : BaseCustomLogic {
    private Match3GameManager gameManager;
    public static Match3Logic Instance;

    private Match3Settings settings;
    private List<float> rawToysChances;
    private List<float> rawCharacterChances;

    public Match3GameFieldLogic gameField;

	public Match3Logic() {
	}

    public Match3Settings Settings {
        get { return settings; }
    }

    public override void Init(LevelFactory levelFactory, Template curTemplate, ScenariosObject scenario) {
        Instance = this;
        gameManager = Match3GameManager.Instance;
        settings = gameManager.settings;
        // Raw copies are kept because GenerateRandomValues overwrites settings.toysChances and
        // characterChances with cumulative lists; without them, ReInit would normalize an already
        // cumulative list.
        rawToysChances = new List<float>(settings.toysChances);
        rawCharacterChances = new List<float>(settings.characterChances);
        gameManager.logicCounter = new Match3LogicCounter(gameManager);
        GenerateRandomValues();
        CreateGameField();
    }

    public void ReInit() {
        GenerateRandomValues();
        CreateGameField();
    }

    /// <summary>
    /// Example: [2, 1, 1] sums to 4 and gives [0.5, 0.75, 1.0].
    /// </summary>
    private List<float> NormalizeChances(List<float> chances) {
        List<float> cum = new List<float>();

        float sum = 0;
        for (int i = 0; i < chances.Count; i++) {
            sum += chances[i];
        }

        float sumNormalized = 0;
        for (int i = 0; i < chances.Count; i++) {
            sumNormalized += chances[i] / sum;
            cum.Add(sumNormalized);
        }

        if (sumNormalized > 1.0f) {
            Debug.LogError("Gem chances sum " + sumNormalized + " is greater than 1!");
        }

        return cum;
    }

    /// <summary>
    /// Returns the smallest index whose cumulative value is above p. Walking down from the end, res
    /// tracks the last index checked that was above p. With [0.5, 0.75, 1.0] and p = 0.6, indices 2
    /// and 1 are above p but 0 isn't, so 1 comes back. If p is not below the last entry, or the
    /// list is empty, the result is -1.
    /// </summary>
    public int GetRandomIndex(List<float> chances) {
        float p = UnityEngine.Random.value;
        int res = -1;

        for (int i = chances.Count - 1; i >= 0; --i) {
            if (chances[i] <= p) {
                return res;
            }
            res = i;
        }

        return res;
    }

    private void GenerateRandomValues() {
        // Random.Range with ints excludes the max, so linesMinMax (2, 5) gives 2, 3 or 4. The
        // value becomes the toy's BlockCounter in the field.
        settings.linesCount = UnityEngine.Random.Range((int)settings.linesMinMax.x, (int)settings.linesMinMax.y);
        settings.toysChances = NormalizeChances(rawToysChances);

        settings.ToyIndex = Match3GameManager.Instance.ToyIndex;

        settings.characterChances = NormalizeChances(rawCharacterChances);
        int prevIndex = settings.characterIndex;
        // Character indices are 1-based. The loop rerolls until a different character from the
        // previous one is chosen, unless only one exists.
        settings.characterIndex = GetRandomIndex(settings.characterChances) + 1;
        while (settings.characterChances.Count > 1 && prevIndex == settings.characterIndex) {
            settings.characterIndex = GetRandomIndex(settings.characterChances) + 1;
        }
    }

    private void CreateGameField() {
        gameField = new Match3GameFieldLogic();
        gameField.Init();
    }
}
