using System;
using UnityEngine;

/// <summary>
/// The start: loads the main scene, prints the screen, then reads one command a line (look, tap X,
/// type X text, drag X Y, back, wait S, quit), runs the frames it needs and prints the screen again.
/// X and Y are a number that the screen printed, or an object's name or shown text.
/// </summary>
public class Program {

	public static void Main() {
		Engine.load(MainScene.build);
		Engine.frame();
		Console.Write(Engine.screen());
		string line;
		while (!Engine.quit && (line = Console.ReadLine()) != null) {
			string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
			string command = words.Length > 0 ? words[0] : string.Empty;
			string rest = words.Length > 1 ? words[1] : string.Empty;
			string[] pair = rest.Split(' ', 2);
			GameObject target = Engine.find(command == "tap" ? rest : pair[0]);
			GameObject other = command == "drag" && pair.Length > 1 ? Engine.find(pair[1]) : null;
			if (command == "quit") {
				break;
			} else if (command == "tap" && target != null) {
				Engine.tap(target);
			} else if (command == "type" && target != null) {
				Engine.type(target, pair.Length > 1 ? pair[1] : string.Empty);
			} else if (command == "drag" && target != null && other != null) {
				Engine.drag(target, other);
			} else if (command == "back") {
				Engine.key(KeyCode.Escape);
			} else if (command == "wait" && double.TryParse(rest, out double seconds)) {
				Engine.run(seconds);
			} else if (command != "look") {
				Console.WriteLine("commands: look, tap X, type X text, drag X Y, back, wait S, quit");
				continue;
			}
			Console.Write(Engine.quit ? "The game has quit.\n" : Engine.screen());
		}
	}
}
