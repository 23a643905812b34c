/// <summary>
/// What the phone's back key reaches through BackButton.
/// </summary>
public interface OnBack
{
    void OnBack();
}
