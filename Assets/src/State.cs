/// <summary>
/// Music playback modes with Loading as value 0, so an unset State field starts there. The short
/// global name State can clash with other types of that name.
/// </summary>
public enum State
{
    /// <summary>
    /// Начальное состояние. Музыка не играет
    /// </summary>
	Loading,
    /// <summary>
    /// фейдер играет в начале и завершении уровня
    /// </summary>
	Ordinal,
    /// <summary>
    /// Фейдер играет трансформацию объектов+ играют доп звуки во время события Sale 
    /// </summary>
	Sale,
    /// <summary>
    /// Разреканное состояние, для использования на модалке превиюхи платного контента
    /// </summary>
	Purchased
}
