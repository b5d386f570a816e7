/// <summary>
/// Hit points, attack and move speed that PlayerControl.AddStat sums field by field.
/// </summary>
[System.Serializable]
public class CharacterStat {
	public float hp;
	public float attack;
	public float speed;
}
