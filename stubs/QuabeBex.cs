// Stand-in for QuabeBex, the handwriting recogniser's training interface: outside code that
// can't be had here. It keeps each sample's stroke points in memory and writes them to the code's
// training file, named as NameChecker reads it: one line a stroke of "x,y" pairs, a blank line
// after each sample.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using Microsoft.Ink;

namespace MathSpeakWrite
{
	public class QuabeBex
	{
		private static List<string> samples = new List<string>();
		private static Hashtable recognition = new Hashtable();

		public static void ClearTraining()
		{
			samples.Clear();
		}

		public static bool addToTrainingFromStrokes(Strokes strokes, Graphics g, InkCollector ic)
		{
			if (strokes.Count == 0) return false;
			StringBuilder sample = new StringBuilder();
			foreach (Point[] stroke in strokes)
			{
				foreach (Point p in stroke) sample.Append(p.X + "," + p.Y + " ");
				sample.AppendLine();
			}
			samples.Add(sample.ToString());
			return true;
		}

		public static void WriteTraining(char[] code, char[] dir)
		{
			string file = NameChecker.FileFor(new string(dir), new string(code));
			File.WriteAllText(file, string.Join(Environment.NewLine, samples.ToArray()) + Environment.NewLine);
		}

		/// <summary>Loads every training file of dir: file name to its samples.</summary>
		public static void setupRecognition(string dir)
		{
			recognition.Clear();
			foreach (string file in Directory.GetFiles(dir, "*.trn"))
				recognition[Path.GetFileName(file)] = File.ReadAllText(file).Split(new string[] { Environment.NewLine + Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
		}
	}
}
