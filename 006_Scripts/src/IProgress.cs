/// <summary>
/// Progress of a running process, from 0 to 1.
/// </summary>
public interface IProgress
{
    float GetProgress();
}
