/*
 * Holds one player's profile and stats, converting to and from a single semicolon-separated line.
 */
using System;
public class UserBean
{
	public String id;
	public String name;
	public int games;
	public int totalPoints;
	public int wordsCorrect;
	public String picture;
	public DateTime lastPlayed;
	public int highScore;
	
	public UserBean() {
	}
	
	public override String ToString () {
		// Field order here must match the indexes read in init.
		return id + ";" + name +";" + games + ";" + totalPoints + ";" + wordsCorrect + ";" + 
			picture + ";" + lastPlayed + ";" + highScore;
	}
	
	public void init(String data) 
	{
		// Expects the eight fields ToString writes; int.Parse and DateTime.Parse throw on a
		// malformed field.
		String[] contents = data.Split(';');
		this.id = contents[0];
		this.name = contents[1];
		this.games = int.Parse(contents[2]);
		this.totalPoints = int.Parse(contents[3]);
		this.wordsCorrect = int.Parse(contents[4]);
		this.picture = contents[5];
		this.lastPlayed = DateTime.Parse(contents[6]);
		this.highScore = int.Parse(contents[7]);
	}
}
