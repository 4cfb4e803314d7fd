namespace Another_Puzzle_LIVE.Utils
{
    /// <summary>
    /// Estado del proceso que controla el ataque, si está libre o ocupado. Sin uso.
    /// </summary>
    public enum EstadoProceso
    {
        /// <summary>
        /// Not referenced in this code.
        /// </summary>
        libre,
        ocupado
    }
}
