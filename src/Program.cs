using System;
using System.IO;
using System.Windows.Forms;

namespace MathSpeakWrite {
	/// <summary>
	/// The trainer's start, run from the folder that holds the symbol sets, the icon and
	/// PostTrain.exe.
	/// </summary>
	public class Program {
		[STAThread]
		public static void Main() {
			SymbolData math=new SymbolData(), upper=new SymbolData(), lower=new SymbolData();
			math.ReadData("mathSymbols.txt");
			upper.ReadData("upperCase.txt");
			lower.ReadData("lowerCase.txt");
			Directory.CreateDirectory("Training");
			Application.Run(new TrainerMainWin(math, upper, lower, "Training", "trainer.ico"));
		}
	}
}
