/// <summary>
/// Тип ссылки на ресурс
/// </summary>
namespace Braredex.AppServer
{
    public enum LinkType
    {
        /// <summary>
        /// None is 0, so an unset LinkType reads as None; the other members name link targets.
        /// </summary>
        None,
        Chapter,
        WorldChapter,
        Level,
        Reports,
        Settings,
        Locale,
        CharacterPicker,
        Languages,
        ParentIntro,
        UpdatePurchases,
        PhoneCall,
        Paywall,
        Invite
    }
}
