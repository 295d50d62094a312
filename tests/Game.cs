using System;
using System.Diagnostics;
using System.IO;
using System.Linq;

// Runs the built start as a child process on a data folder, as a person would use it.
public class Game
{
	public readonly string data = Path.Combine(Path.GetTempPath(), "minesweeper-" + Guid.NewGuid());

	public Game()
	{
		Directory.CreateDirectory(data);
	}

	public string Play(params string[] commands)
	{
		ProcessStartInfo info = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true };
		info.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Example.dll"));
		info.ArgumentList.Add(data);
		using Process process = Process.Start(info);
		process.StandardInput.Write(string.Join("\n", commands) + "\n");
		process.StandardInput.Close();
		string output = process.StandardOutput.ReadToEnd();
		process.WaitForExit();
		return output;
	}

	// What a command printed, up to the next command.
	public static string After(string output, string command)
	{
		int start = output.IndexOf("> " + command + "\n") + command.Length + 3;
		int next = output.IndexOf("\n> ", start - 1);
		return next < 0 ? output.Substring(start) : output.Substring(start, next + 1 - start);
	}

	// The board of the last show, a string a row.
	public static string[] Board(string output)
	{
		return output.Substring(output.LastIndexOf("screen:")).Split('\n')
			.Where(line => line.StartsWith("board: ")).Select(line => line.Substring(7)).ToArray();
	}

	// The text of a line "name: text" in the last show.
	public static string Shown(string output, string name)
	{
		string line = output.Substring(output.LastIndexOf("screen:")).Split('\n').First(l => l.StartsWith(name + ": "));
		return line.Substring(name.Length + 2);
	}

	public bool Has(string file)
	{
		return File.Exists(Path.Combine(data, file));
	}

	public string Read(string file)
	{
		return File.ReadAllText(Path.Combine(data, file));
	}

	public void Write(string file, string text)
	{
		File.WriteAllText(Path.Combine(data, file), text);
	}

	// The mines among a cell's eight neighbours; mine(r, c) answers false outside the board.
	public static int MinesAround(int row, int col, Func<int, int, bool> mine)
	{
		return Enumerable.Range(row - 1, 3).Sum(r => Enumerable.Range(col - 1, 3).Count(c => mine(r, c)));
	}

	// Saves a running game in the game's own files: '*' mine, 'F' marked mine, 'f' marked safe cell,
	// 'o' opened cell, '.' covered safe cell.
	public void Save(int timePassed, params string[] rows)
	{
		int mines = 0, marks = 0;
		for (int row = 0; row < rows.Length; row++)
		{
			for (int col = 0; col < rows[row].Length; col++)
			{
				char c = rows[row][col];
				bool mine = c == '*' || c == 'F';
				int around = MinesAround(row, col, (r, k) =>
					r >= 0 && r < rows.Length && k >= 0 && k < rows[r].Length && (rows[r][k] == '*' || rows[r][k] == 'F'));
				mines += mine ? 1 : 0;
				marks += c == 'F' || c == 'f' ? 1 : 0;
				Write($"GridR{row}C{col}.dat", $"{{\"row\":{row},\"col\":{col},\"hasMine\":{(mine ? "true" : "false")},"
					+ $"\"minesAround\":{(mine ? 0 : around)},\"isMarked\":{(c == 'F' || c == 'f' ? "true" : "false")},\"isFlipped\":{(c == 'o' ? "true" : "false")}}}");
			}
		}
		Write("state.dat", $"{{\"countBegan\":true,\"minesLeft\":{mines - marks},\"timePassed\":{timePassed}}}");
	}
}
