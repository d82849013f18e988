// A level's saved state, stored as "<solved><hintSolved>|<revealed bits>", e.g. "10|0110".
public class LevelRecord
{
	public bool[] revealed = new bool[0];
	public bool isSolved;
	public bool isHintSolved;

	public LevelRecord()
	{
	}

	public LevelRecord(LevelInfo info)
	{
		// One flag per letter of all the words together, so "CAT" and "DOG" give six.
		revealed = new bool[string.Concat(info.words).Length];
	}

	public override string ToString()
	{
		char[] bits = new char[revealed.Length];
		for (int i = 0; i < bits.Length; i++) bits[i] = revealed[i] ? '1' : '0';
		return (isSolved ? "1" : "0") + (isHintSolved ? "1" : "0") + "|" + new string(bits);
	}

	// null when the text isn't a record.
	public static LevelRecord Parse(string text)
	{
		string[] parts = (text ?? string.Empty).Split('|');
		// Only text with a single '|' and two flag characters is a record; any character other
		// than '1' reads as false.
		if (parts.Length != 2 || parts[0].Length != 2) return null;
		LevelRecord r = new LevelRecord();
		// Reverses ToString, so "10|0110" gives isSolved true, isHintSolved false and revealed
		// false, true, true, false.
		r.isSolved = parts[0][0] == '1';
		r.isHintSolved = parts[0][1] == '1';
		r.revealed = new bool[parts[1].Length];
		for (int i = 0; i < r.revealed.Length; i++) r.revealed[i] = parts[1][i] == '1';
		return r;
	}
}
