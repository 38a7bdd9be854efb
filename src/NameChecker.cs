using System;
using System.Collections;
using System.IO;
using System.Text;

namespace MathSpeakWrite
{
	/// <summary>
	/// Knows which symbol codes have a training file in the training folder. A code's file is
	/// named by the code's characters as four-digit hex numbers, with the extension .trn, so
	/// that codes which differ only in case or hold characters such as '/' get files of their own.
	/// </summary>
	public class NameChecker
	{
		private string dir;
		private Hashtable table = new Hashtable();

		public NameChecker(string trainingDir)
		{
			dir = trainingDir;
			reloadTable();
		}

		public static string FileFor(string trainingDir, string code)
		{
			StringBuilder name = new StringBuilder();
			foreach (char c in code) name.Append(((int)c).ToString("X4"));
			return Path.Combine(trainingDir, name + ".trn");
		}

		public void reloadTable()
		{
			table.Clear();
			if (!Directory.Exists(dir)) return;
			foreach (string file in Directory.GetFiles(dir, "*.trn"))
			{
				string hex = Path.GetFileNameWithoutExtension(file);
				StringBuilder code = new StringBuilder();
				for (int i = 0; i + 4 <= hex.Length; i += 4)
					code.Append((char)Convert.ToInt32(hex.Substring(i, 4), 16));
				table[code.ToString()] = file;
			}
		}

		public bool containsName(string code)
		{
			return code != null && table.ContainsKey(code);
		}

		public bool deleteFile(string code)
		{
			string file = FileFor(dir, code);
			if (!File.Exists(file)) return false;
			try { File.Delete(file); }
			catch (IOException) { return false; }
			catch (UnauthorizedAccessException) { return false; }
			table.Remove(code);
			return true;
		}
	}
}
