/// <summary>
/// Armor that DoDamage drains before hp; ClearArmor sets value and type to zero.
/// </summary>
[System.Serializable]
public class PlayerArmor {
	public float armorValue;
	public int type;
	
	public void ClearArmor(){
		armorValue=0;
		type=0;
	}
}
