// The host's asset for the map's figure: "Characters/weldanoOnMap.swf" (the labels MapCharacter plays), filled from 001_Velnezo/Resources.
namespace Host
{
    public static partial class Scenes
    {
        static void RegisterCharacters()
        {
            RegisterSwfAsset("Characters/weldanoOnMap.swf");
        }
    }
}
