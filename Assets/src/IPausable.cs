/// <summary>
/// Pause state is held as a counter rather than a flag and is exposed read-only through
/// PauseCounter. SetPauseObject gives one bool-driven entry point for both directions.
/// </summary>
public interface IPausable
{
    /// <summary>
    /// Счетчик паузы. Каждый вызов Pause увеличивает его.
    /// При значениях 0 игнорятся UnPause. 
    /// </summary>
    int PauseCounter { get; }
    /// <summary>
    /// Пауза.
    /// </summary>
    void Pause();
    /// <summary>
    /// Снятие с паузы.
    /// </summary>
    void UnPause();
    /// <summary>
    /// Установить/Снять паузу.
    /// </summary>
    /// <param name="isPaused">Пауза?</param>
    void SetPauseObject(bool isPaused);
}
