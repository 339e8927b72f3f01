/// <summary>
/// Turns the server's score reply into rows: the text is split on '*' into rows, and each row on
/// '_', where the first piece is skipped, the second is the id, the last is the score, and all
/// between form the name, so "x_7_ann_b_42" gives id 7, name ann_b, score 42. A non-numeric score
/// becomes 0, while a bad id or a row of fewer than three pieces throws.
/// </summary>
public static class ParserLeaderboard
{
	public static ClasseRigaLeaderboard RigaLeaderboard(string stringa)
	{
		string[] subStrings = stringa.Split('_');
		string id = subStrings[1];
		// A name may hold underscores itself, so it takes every piece between the id and the score.
		string username = string.Join("_", subStrings, 2, subStrings.Length - 3);
		string score = subStrings[subStrings.Length - 1];


		id = id.Trim('_');
		username = username.Trim('_');
		score = score.Trim('_');

		ClasseRigaLeaderboard risultato = new ClasseRigaLeaderboard();
		risultato.username = username;

		int intScore;
		if (int.TryParse(score, out intScore))
		{
			risultato.score = intScore;
		}
		else
		{
			risultato.score = 0;
		}
		risultato.id = int.Parse(id);

		return risultato;
	}

	public static ClasseRigaLeaderboard[] GiocatoriScaricati(string stringa)
	{
		string[] subStrings = stringa.Split('*');

		for (int i = 0; i < subStrings.Length; i++)
		{
			subStrings[i] = subStrings[i].Trim('*');
		}

		ClasseRigaLeaderboard[] risultato = new ClasseRigaLeaderboard[subStrings.Length];

		for (int i = 0; i < risultato.Length; i++)
		{
			risultato[i] = new ClasseRigaLeaderboard(subStrings[i]);
		}

		return risultato;
	}
}
