/// <summary>
/// Google gender.
/// </summary>
public enum GoogleGender {
    /// <summary>
    /// Zero is Unknown, so an unset GoogleGender reads as Unknown.
    /// </summary>
    Unknown	= 0,
    Male = 1,
    Female = 2
}

public enum GooglePurchaseState {
	PURCHASED = 0,
	CANCELED = 1,
	REFUNDED = 2
}
