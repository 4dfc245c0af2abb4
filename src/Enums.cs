public enum DifficultyLevel
{
    Normal,
    Hard
}

public enum SwapOrder
{
    Random,
    Sequence
}
