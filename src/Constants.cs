using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The game's data in both languages: the letters offered, the toy words and the messages.
/// LanguageManager picks the current ones. A toy has the same index in both word lists and in
/// toySprites.
/// </summary>
public class Constants : MonoBehaviour {

	public static Constants instance;

	public Sprite[] toySprites;
	//one board for every game mode - start, middle, end
	public Sprite[] introductionBoards;

	public const string MSGS_REPLACE_PLAYER = "%PLAYER%";

	public const string LETTERS_PL = "aąbcćdeęfghijklłmnńoóprsśtuwyzźż";
	public const string LETTERS_EN = "abcdefghijklmnopqrstuvwxyz";

	public static readonly string[] TOY_WORDS_PL = {
		"piłka", "lalka", "auto", "pociąg", "miś", "latawiec", "bęben", "łódka",
		"robot", "kaczka", "samolot", "konik", "klocki", "puzzle", "rakieta", "ciężarówka"
	};
	public static readonly string[] TOY_WORDS_EN = {
		"ball", "doll", "car", "train", "teddy", "kite", "drum", "boat",
		"robot", "duck", "plane", "horse", "blocks", "puzzle", "rocket", "truck"
	};

	// Only the messages that the game reads: 3 asks before a delete, 9 ends the game with no
	// lives left, 10 ends it when the time is up.
	public static readonly Dictionary<int, string> MSGS_PL = new Dictionary<int, string> {
		{3, "Czy na pewno usunąć gracza " + MSGS_REPLACE_PLAYER + "?"},
		{9, "Koniec gry! Nie masz już żyć."},
		{10, "Koniec czasu!"}
	};
	public static readonly Dictionary<int, string> MSGS_EN = new Dictionary<int, string> {
		{3, "Do you really want to delete " + MSGS_REPLACE_PLAYER + "?"},
		{9, "Game over! No lives left."},
		{10, "Time is up!"}
	};

	public static string LETTERS_AVAIL = LETTERS_PL;
	public static string[] TOY_WORDS = TOY_WORDS_PL;
	public static Dictionary<int, string> MSGS = MSGS_PL;

	void Awake () {
		instance = this;
	}
}
