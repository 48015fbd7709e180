/// <summary>
/// How a score is shown. Points shares Integer's value 0, so the two cannot be told apart.
/// </summary>
public enum ScoreFormat
{
    Integer,
    Time,
    Points = Integer
}
