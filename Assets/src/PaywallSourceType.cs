/// <summary>
/// Статистика 
/// </summary>
public enum PaywallSourceType
{
    /// <summary>
    /// InAppUrl and Dashboard carry the same trailing text, so that text alone cannot tell these
    /// two sources apart.
    /// </summary>
    InAppUrl,    //dashboard_navigation_premium        
    Map,            //map_navigation_premium
    Settings,       //map_navigation_settings_premium
    Dashboard,      //dashboard_navigation_premium
    PremiumButton,  //premium_button_premium
    LevelExit,      //premium_dashboard_exit_premium
    ProgressBar,    //premium_dashboard_progressbar_premium
    Facebook,       //premium_dashboard_facebook_premium
    Console,        //dev_premium_console
    /// <summary>
    /// Unlike the members above, SaleTimer and PaywallVideo carry no trailing text.
    /// </summary>
    SaleTimer,
    PaywallVideo
}
