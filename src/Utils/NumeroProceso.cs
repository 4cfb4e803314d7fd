namespace Another_Puzzle_LIVE.Utils
{
    /// <summary>
    /// Este enum nos indica que tipo de proceso controla el ataque. Sin uso.
    /// </summary>
    public enum NumeroProceso
    {
        /// <summary>
        /// Not referenced in this code.
        /// </summary>
        tres,
        cuatro,
        cinco
    }
}
