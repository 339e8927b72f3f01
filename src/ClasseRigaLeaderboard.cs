/// <summary>
/// Holds one leaderboard row, built from given values, from defaults, or from one row of server
/// text.
/// </summary>
[System.Serializable]
public class ClasseRigaLeaderboard
{
	public int id;
	public string username;
	public int score;

	public ClasseRigaLeaderboard(int _id, string _username, int _score)
	{
		id = _id;
		username = _username;
		score = _score;
	}

	public ClasseRigaLeaderboard()
	{
		id = 1;
		username = "Unnamed";
		score = 0;
	}

	public ClasseRigaLeaderboard(string stringa)
	{
		// Parses into a temporary row and copies its fields, since a constructor can't replace
		// itself.
		Popola( ParserLeaderboard.RigaLeaderboard(stringa) );
	}

    private void Popola(ClasseRigaLeaderboard riga)
    {
		id = riga.id;
		username = riga.username;
		score = riga.score;
    }
}
