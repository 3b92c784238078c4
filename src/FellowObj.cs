/// <summary>
/// Holds a fellow's level, grade and upgrade value as plain integers.
/// </summary>
public class FellowObj {
	public int level;
	public int grade;
	public int upgradeValue;
}
