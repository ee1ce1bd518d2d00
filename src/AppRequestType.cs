/// <summary>
/// Passed to ISocialNetwork.SendAppRequest to choose between an invite and a plain request.
/// </summary>
public enum AppRequestType
{
    Invite,
    Request
}
