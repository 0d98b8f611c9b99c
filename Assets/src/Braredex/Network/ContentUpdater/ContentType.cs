/*
 * These are bit flags, so content kinds combine; for example, Course | Level equals 0x5, and None
 * = 0 means no kind.
 */
namespace Braredex.Network.ContentUpdater
{
    using System;

    /// <summary>
    /// Тип контента для загрузки из сети
    /// </summary>
    [Flags]
    public enum ContentType
    {
        None = 0x0,
        Course = 0x1,
        Chapter = 0x2,
        Level = 0x4
    }
}
