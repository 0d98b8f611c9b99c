/*
 * Gem data class
 */
public class MRLogicGem {
	
	private int id;
	private MRLogicCell cell;
	
	/// <summary>
	/// New gems start unblocked, not bonus, and with an empty type.
	/// </summary>
	public MRLogicGem() {
		Type = string.Empty;
		BlockCounter = 0;
		IsBonus = false;
	}
	
	/*
	 * Accessors
	 */
	public int GetId() {
		return id;
	}
	
	public void SetId(int newId) {
		id = newId;
	}

	public bool IsBonus { get; set; }
	
	public int Value { get; set; }
	
	public int Color { get; set; }
	
	/// <summary>
	/// While above zero, removal only decrements it and refills cannot move the gem.
	/// </summary>
	public int BlockCounter { get; set; }
	
	public string Type { get; set; }
	
	public MRLogicCell Cell {
		get {
			return cell;
		}
		set {
			cell = value;
		}
	}
	
	/// <summary>
	/// Compares only Color, so two gems with different values still match.
	/// </summary>
	public bool Match(MRLogicGem gem) {
		return Color == gem.Color;
	}
}
