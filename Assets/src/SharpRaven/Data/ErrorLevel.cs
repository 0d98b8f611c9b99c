namespace SharpRaven.Data
{
    /// <summary>
    /// For more information see: http://sentry.readthedocs.io/en/latest/usage/
    /// </summary>
    public enum ErrorLevel
    {
        /// <summary>
        /// Critical fution logic for app
        /// </summary>
        fatal,

        /// <summary>
        /// Критическая ошибка приложения. На неё нужно обратить внимание. Например, выброшенное исключение.
        /// </summary>
        error,

        /// <summary>
        /// Так себе ошибка, но не уровня [Error].
        /// </summary>
        warning,

        /// <summary>
        /// Ошибка, не влияющая на работоспособность приложения, но, возможно, лучше её исправить.
        /// </summary>
        info,

        /// <summary>
        /// Отладочное сообщение, не имеющее никакого отношения к работе приложения.
        /// </summary>
        debug
    }
}
