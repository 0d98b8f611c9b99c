/// <summary>
/// Тип пейволла. По этому значению подтягивается контент 
/// </summary>
public enum PaywallTypes
{
    /// <summary>
    /// The enum is named PaywallTypes although its file is PaywallType, so code must refer to it as
    /// PaywallTypes.
    /// </summary>
    General,    //For TevelManager.subscribeUrl and Settings.subscribeUrl
    Content,    //For Secure Modal
    Dashboard,  //Not used now
    Invite,     //For Facebook invitation
    Spread,     //For Facebook posts and messages
    Download,   //Not used now
    Completed   //Not used now
}
