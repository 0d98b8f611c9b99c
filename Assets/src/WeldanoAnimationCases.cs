/// <summary>
/// Holds case names and label strings for one character's animations and sounds, with an array of
/// alternatives for each situation. The arrays are public static and not readonly, so any code can
/// replace them or change their entries at runtime.
/// </summary>
public static class WeldanoAnimationCases {
    public const string ON_TIMEOUT = "onTimeout";
    public const string ON_FAIL_SCREEN = "onFailScreen";
    public const string ON_SUCCESS = "onSuccess";

    /// <summary>
    /// The trailing space makes IDLE a prefix of every idleLabels entry, as in "weldano idle "
    /// followed by "anim1".
    /// </summary>
    public const string IDLE = "weldano idle ";

    /// <summary>
    /// Casing differs between entries (SoundTalk1 and SoundTalk3 against soundCool1), so exact
    /// string matches must keep it.
    /// </summary>
    public static string[] onTimeoutLabels = {
                                                  "weldano SoundTalk1",
                                                  "weldano soundCool1",
                                                  "weldano SoundTalk3"
                                              };

    /// <summary>
    /// The success and fail labels add the character prefix and a number from 1 to 3 to the card
    /// action names defined in ActionsBind.
    /// </summary>
    public static string[] onSuccessLabels = {
                                                 "weldano onCardSuccess1",
                                                 "weldano onCardSuccess2",
                                                 "weldano onCardSuccess3"
                                             };

    public static string[] onFailLabels = {
                                              "weldano onCardFail1",
                                              "weldano onCardFail2",
                                              "weldano onCardFail3"
                                          };

    public static string[] onQuestionSound = {
                                                 "weldano talk1",
                                                 "weldano talk2",
                                                 "weldano talk3"
                                             };

    /// <summary>
    /// This array has four entries while the others have three, so code picking an entry by index
    /// must use each array's own Length.
    /// </summary>
    public static string[] idleLabels = {
                                            "weldano idle anim1",
                                            "weldano idle anim2",
                                            "weldano idle anim3",
                                            "weldano idle anim4"
                                        };
}
