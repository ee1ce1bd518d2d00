/// <summary>
/// One step of a state chain: ProcessState returns an ICandyFieldState to run next, and OnDestroy
/// releases the state.
/// </summary>
public interface ICandyFieldState
{
    ICandyFieldState ProcessState();
    void OnDestroy();
}
