/*
 * Runs the handwriting training window: the user picks a symbol in the chooser, writes samples of
 * it on the ink panel, adds each sample to QuabeBex's training set and saves the set to the
 * training directory. Load creates the ink collector, reads the three symbol sets and opens the
 * chooser through the message loop. The chooser's selected code becomes saveName, and each
 * accepted sample raises num_trained. Both values gate saving. Closing saves pending samples, runs
 * PostTrain.exe and reloads recognition.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using Microsoft.Ink;
using System.Diagnostics;

namespace MathSpeakWrite {
	//A delegate to call back to MainForm when adding a new name/code in symChooser
	public delegate void AltDel(string name, string code);

	/// <summary>
	/// Summary description for TrainerMainWin.
	/// </summary>
	public class TrainerMainWin: Form {
		private System.Windows.Forms.Panel writingPanel;
		private System.Windows.Forms.TextBox tb_Outputs;
		private System.Windows.Forms.Button b_AddSample;
		private System.Windows.Forms.Button b_SaveTraining;
		private System.Windows.Forms.MainMenu mainMenu4;
		private System.Windows.Forms.MenuItem mi_MenuBar;
		private System.Windows.Forms.MenuItem mi_Exit;
		private System.Windows.Forms.Button b_TrainNew;
		private System.Windows.Forms.MenuItem mi_SaveQuit;
		private InkCollector daInkCol;
		private System.Windows.Forms.Button b_ClearScreen;
		private SymbolData	mathSymSD;
		private SymbolData lowerSD;
		private SymbolData upperSD;
		/// <summary>
		/// Samples added since the last reset; saving refuses while it is zero.
		/// </summary>
		private int			num_trained;
		/// <summary>
		/// Code of the symbol being trained; null means none is selected, which blocks adding and
		/// saving.
		/// </summary>
		private string		saveName;
		private NameChecker daNC;
		private SymChooser aSC;
		private string TrainingDir;
		private string ptPath;
		/// <summary>
		/// Set when a close is asked for while the chooser is modal; RunTrainingDialog closes the
		/// window once ShowDialog returns.
		/// </summary>
		private bool closeAfterChooser;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;


		public TrainerMainWin(SymbolData math, SymbolData upper, SymbolData lower,
			string dataDir, string iconPath) {
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			//set the dif dialogs icon
			this.Icon=new Icon(iconPath);

			mathSymSD=math;
			lowerSD=lower;
			upperSD=upper;

			TrainingDir=dataDir;

			// PostTrain.exe is looked up in the working directory as it is when the window is
			// constructed.
			ptPath=Directory.GetCurrentDirectory()+"\\PostTrain.exe";

		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		override protected void Dispose( bool disposing ) {
			if( disposing ) {
				if(components != null)
					components.Dispose();
				if(daInkCol != null)
					daInkCol.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.writingPanel = new System.Windows.Forms.Panel();
			this.tb_Outputs = new System.Windows.Forms.TextBox();
			this.b_AddSample = new System.Windows.Forms.Button();
			this.b_TrainNew = new System.Windows.Forms.Button();
			this.b_SaveTraining = new System.Windows.Forms.Button();
			this.mainMenu4 = new System.Windows.Forms.MainMenu();
			this.mi_MenuBar = new System.Windows.Forms.MenuItem();
			this.mi_Exit = new System.Windows.Forms.MenuItem();
			this.mi_SaveQuit = new System.Windows.Forms.MenuItem();
			this.b_ClearScreen = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// writingPanel
			// 
			this.writingPanel.Location = new System.Drawing.Point(8, 8);
			this.writingPanel.Name = "writingPanel";
			this.writingPanel.Size = new System.Drawing.Size(504, 344);
			this.writingPanel.TabIndex = 0;
			this.writingPanel.Paint += new System.Windows.Forms.PaintEventHandler(this.writingPanel_Paint);
			// 
			// tb_Outputs
			// 
			this.tb_Outputs.Location = new System.Drawing.Point(8, 360);
			this.tb_Outputs.Name = "tb_Outputs";
			this.tb_Outputs.ReadOnly = true;
			this.tb_Outputs.Size = new System.Drawing.Size(504, 20);
			this.tb_Outputs.TabIndex = 1;
			this.tb_Outputs.Text = "Various Outputs Appear Here";
			// 
			// b_AddSample
			// 
			this.b_AddSample.Location = new System.Drawing.Point(8, 384);
			this.b_AddSample.Name = "b_AddSample";
			this.b_AddSample.Size = new System.Drawing.Size(96, 24);
			this.b_AddSample.TabIndex = 1;
			this.b_AddSample.Text = "Add To Training";
			this.b_AddSample.Click += new System.EventHandler(this.b_AddSample_Click);
			// 
			// b_TrainNew
			// 
			this.b_TrainNew.Location = new System.Drawing.Point(208, 384);
			this.b_TrainNew.Name = "b_TrainNew";
			this.b_TrainNew.Size = new System.Drawing.Size(168, 24);
			this.b_TrainNew.TabIndex = 3;
			this.b_TrainNew.Text = "Abort Training This Symbol";
			this.b_TrainNew.Click += new System.EventHandler(this.b_TrainNew_Click);
			// 
			// b_SaveTraining
			// 
			this.b_SaveTraining.Location = new System.Drawing.Point(112, 384);
			this.b_SaveTraining.Name = "b_SaveTraining";
			this.b_SaveTraining.Size = new System.Drawing.Size(88, 24);
			this.b_SaveTraining.TabIndex = 4;
			this.b_SaveTraining.Text = "Save Training";
			this.b_SaveTraining.Click += new System.EventHandler(this.b_SaveTraining_Click);
			// 
			// mainMenu4
			// 
			this.mainMenu4.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.mi_MenuBar});
			// 
			// mi_MenuBar
			// 
			this.mi_MenuBar.Index = 0;
			this.mi_MenuBar.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.mi_Exit,
																					  this.mi_SaveQuit});
			this.mi_MenuBar.Text = "File";
			// 
			// mi_Exit
			// 
			this.mi_Exit.Index = 0;
			this.mi_Exit.Text = "Close Without Saving Current Symbol";
			this.mi_Exit.Click += new System.EventHandler(this.mi_Exit_Click);
			// 
			// mi_SaveQuit
			// 
			this.mi_SaveQuit.Index = 1;
			this.mi_SaveQuit.ShowShortcut = false;
			this.mi_SaveQuit.Text = "Close and Save Current Symbol";
			this.mi_SaveQuit.Click += new System.EventHandler(this.mi_SaveQuit_Click);
			// 
			// b_ClearScreen
			// 
			this.b_ClearScreen.Location = new System.Drawing.Point(384, 384);
			this.b_ClearScreen.Name = "b_ClearScreen";
			this.b_ClearScreen.Size = new System.Drawing.Size(128, 24);
			this.b_ClearScreen.TabIndex = 6;
			this.b_ClearScreen.Text = "Clear Screen";
			this.b_ClearScreen.Click += new System.EventHandler(this.b_ClearScreen_Click);
			// 
			// TrainerMainWin
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(522, 416);
			this.Controls.Add(this.b_ClearScreen);
			this.Controls.Add(this.b_SaveTraining);
			this.Controls.Add(this.b_TrainNew);
			this.Controls.Add(this.b_AddSample);
			this.Controls.Add(this.tb_Outputs);
			this.Controls.Add(this.writingPanel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Menu = this.mainMenu4;
			this.Name = "TrainerMainWin";
			this.ShowInTaskbar = false;
			this.Text = "Math Handwriting Trainer";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.TrainerMainWin_Closing);
			this.Load += new System.EventHandler(this.Form1_Load);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Close without saving
		/// </summary>
		public void CloseWithoutSaving() {
			// With both cleared, the Closing handler skips its automatic save, but PostTrain still
			// runs.
			saveName=null;
			num_trained=0;
			// From the chooser's Stop Training, the main window closes once the chooser's modal
			// loop has returned.
			if (aSC.Modal) closeAfterChooser=true; else Close();
		}

		private void ClearScreen() {
			writingPanel.Invalidate();
			// Removes every stroke from the collector's ink. Refresh then repaints the panel at
			// once rather than waiting for the queued invalidation.
			daInkCol.Ink.DeleteStrokes();
			writingPanel.Refresh();
		}

		private void RunTrainingDialog() {
			// Each chooser run discards any unsaved samples, whatever symbol is picked next.
			QuabeBex.ClearTraining();
			num_trained=0;
			aSC.setupLB();
			// The chooser ends with Hide(). Mono raises Closed at the end of a dialog whose
			// DialogResult is left from the last one, and re-enables the owner only on Closed.
			aSC.DialogResult=DialogResult.None;
			aSC.ShowDialog(this);
			Enabled=true;
			if (closeAfterChooser) { Close(); return; }
			tb_Outputs.Text="You have choosen to Train: "+aSC.selName+" with Code : "+aSC.selCode+", training reset to 0 trained";
			saveName=aSC.selCode;
		}

		private void SaveTraining() {
			ClearScreen();
			// The screen has already been cleared, even when the save is refused here.
			if (saveName==null) MessageBox.Show("Cannot Save without first selecting which character you are training, pleaseclick \"Train New Symbol\" and try again");
			else if (num_trained==0) MessageBox.Show("Must train at least one sample before saving");
			else {
				QuabeBex.WriteTraining(saveName.ToCharArray(), TrainingDir.ToCharArray());
				tb_Outputs.Text="The symbol with code "+saveName+" has been saved";
			}
		}


		private void RunPostTrain() {
			//the sub proccess that runs postTrain.exe
			Process ptProc;
			ProcessStartInfo startInfo=new ProcessStartInfo(ptPath);
			startInfo.WindowStyle=ProcessWindowStyle.Hidden;
			tb_Outputs.Text="Running PostTrain";
			ptProc=Process.Start(startInfo);
			// Blocks the UI thread until PostTrain exits, so recognition is only reloaded after
			// its output is complete.
			ptProc.WaitForExit();
			ptProc.Dispose();
			tb_Outputs.Text="PostTrain Complete";
			QuabeBex.setupRecognition(TrainingDir);
		}

		private void setupSymData() {
			//read desc from training data
			mathSymSD.ReadData();
			lowerSD.ReadData();
			upperSD.ReadData();
		}


		private void Form1_Load(object sender, System.EventArgs e) {
			// create InkCollector from graphics handle
			daInkCol = new InkCollector(writingPanel.Handle);
			daInkCol.Enabled=true;
			daNC = new NameChecker(TrainingDir);
			setupSymData();

			// The window is shown first so it can serve as the chooser's owner.
			Show();
			aSC=new SymChooser(mathSymSD, lowerSD, upperSD, daNC, this);
			// Mono maps the window only after Load returns, so the chooser opens from the loop.
			BeginInvoke(new MethodInvoker(RunTrainingDialog));
		}


		private void mi_Exit_Click(object sender, System.EventArgs e) {
			CloseWithoutSaving();
		}

		private void b_ClearScreen_Click(object sender, System.EventArgs e) {
			ClearScreen();
			tb_Outputs.Text="Just Cleared Screen";
		}

		private void b_ClearTraining_Click(object sender, System.EventArgs e) {
			QuabeBex.ClearTraining();
			num_trained=0;
			tb_Outputs.Text="Just Cleared All Training Data for unsaved symbol";
		}

		private void b_AddSample_Click(object sender, System.EventArgs e) {
			if (saveName==null) MessageBox.Show("Please select a symbol");
			else {
				using (Graphics g=writingPanel.CreateGraphics())
				if (!QuabeBex.addToTrainingFromStrokes(daInkCol.Ink.Strokes, g, daInkCol)) {
					return;
				}
				ClearScreen();
				num_trained++;
				tb_Outputs.Text="Just Added Sample To Training, have now trained: "+num_trained+" with this method";
			}
		}

		private void b_TrainNew_Click(object sender, System.EventArgs e) {
			RunTrainingDialog();
		}

		private void b_SaveTraining_Click(object sender, System.EventArgs e) {
			SaveTraining();
			// The chooser reopens even if the save was refused, and it resets the samples either
			// way.
			RunTrainingDialog();
		}

		private void mi_SaveQuit_Click(object sender, System.EventArgs e) {
			SaveTraining();
			// SaveTraining does not reset num_trained, so the Closing handler sees samples still
			// pending and saves them a second time.
			Close();
		}

		private void TrainerMainWin_Closing(object sender, System.ComponentModel.CancelEventArgs e) {
			// Runs however the close was started. PostTrain always runs, even after
			// CloseWithoutSaving.
			if ((saveName!=null)&&(num_trained>0)) SaveTraining();
			RunPostTrain();
		}

		private void writingPanel_Paint(object sender, System.Windows.Forms.PaintEventArgs e) {
		}
	}
}
