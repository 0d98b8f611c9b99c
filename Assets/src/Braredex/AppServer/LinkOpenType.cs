/// <summary>
/// Тип открытия ссылки
/// </summary>
namespace Braredex.AppServer
{
    public enum LinkOpenType
    {
        /// <summary>
        /// None is 0, the default when no open type is set.
        /// </summary>
        None,
        Game,
        InternalBrowser,
        ExternalBrowser
    }
}
