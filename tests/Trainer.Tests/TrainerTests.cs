/*
 * Drives the trainer's windows from timers that tick in whichever message loop is running,
 * checking output texts, list rows and training files in a fresh temporary folder. A test lists
 * steps; each one waits until its window is the one taking input, acts through that window's
 * controls, then lets the next step run. Play runs the steps while Program.Main or Run blocks in
 * Application.Run. After the first failure it closes windows until that loop returns and then
 * rethrows. The NameChecker tests at the end use the folder directly.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using MathSpeakWrite;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The trainer as Program.Main joins it, driven through its own controls. Each step runs in the
// loop that is pumping then (the main window's, the chooser's or a message box's); a step whose
// window is not up yet waits for it.
public class TrainerTests : IDisposable
{
	/// <summary>
	/// Each test gets its own instance and so its own empty folder; Dispose removes it together
	/// with every file the trainer wrote.
	/// </summary>
	string dir = Path.Combine(Path.GetTempPath(), "training-" + Guid.NewGuid().ToString("N"));
	TrainerMainWin main;

	public TrainerTests()
	{
		Directory.CreateDirectory(dir);
	}

	public void Dispose()
	{
		Directory.Delete(dir, true);
	}

	/// <summary>
	/// Builds the main window on the temporary folder instead of "Training" and keeps it in main,
	/// so steps can reach its controls while the chooser covers it.
	/// </summary>
	void Run(params Func<bool>[] steps)
	{
		Play(delegate
		{
			SymbolData math = new SymbolData(), upper = new SymbolData(), lower = new SymbolData();
			math.ReadData("mathSymbols.txt");
			upper.ReadData("upperCase.txt");
			lower.ReadData("lowerCase.txt");
			main = new TrainerMainWin(math, upper, lower, dir, "trainer.ico");
			Application.Run(main);
		}, steps);
	}

	// Each step has a timer of its own, and the next step's timer starts before a step runs, so
	// the next step still comes while this one waits in a dialog's loop.
	static void Play(ThreadStart start, Func<bool>[] steps)
	{
		// Only the first exception is kept; done counts the steps that returned true.
		Exception failure = null;
		int done = 0;
		// One 20-second limit covers all the steps of a test, not each step.
		DateTime end = DateTime.Now.AddSeconds(20);
		// After a failure each tick closes the window on top, until the trainer's loop ends.
		System.Windows.Forms.Timer quit = new System.Windows.Forms.Timer();
		quit.Interval = 50;
		quit.Tick += delegate
		{
			// The message box is handled first because it sits above the others. The chooser is
			// hidden rather than closed, and the main window may still be disabled under it, so it
			// is enabled before Close.
			if (Message() != null) Message().Close();
			else if (Up<SymChooser>() != null) Up<SymChooser>().Hide();
			else if (Up<TrainerMainWin>() != null)
			{
				Up<TrainerMainWin>().Enabled = true;
				Up<TrainerMainWin>().Close();
			}
		};
		// Declared null first so the delegate can schedule the step after its own.
		Func<int, System.Windows.Forms.Timer> schedule = null;
		schedule = delegate(int k)
		{
			System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
			timer.Interval = 50;
			timer.Tick += delegate
			{
				timer.Stop();
				System.Windows.Forms.Timer next = k + 1 < steps.Length ? schedule(k + 1) : null;
				try
				{
					// A step that keeps returning false ends here, once the limit has passed.
					if (DateTime.Now > end) throw new TimeoutException("step " + k + " never found its window");
					if (steps[k]()) done++;
					else
					{
						// The next step must not run before this one succeeds, so its timer is
						// dropped and this step is tried again on the next tick.
						if (next != null) next.Dispose();
						timer.Start();
					}
				}
				catch (Exception e)
				{
					// The pending next step is dropped, so no later step runs after a failure.
					if (next != null) next.Dispose();
					if (failure == null) failure = e;
					quit.Start();
				}
			};
			timer.Start();
			return timer;
		};
		schedule(0);
		// Blocks until the trainer's loop ends; the timers tick inside it and inside any dialog
		// loop it opens.
		start();
		quit.Dispose();
		if (failure != null) throw new Exception("trainer step failed", failure);
		// Fails unless every step succeeded, which also catches a loop that ended before all the
		// steps ran.
		Assert.Equal(steps.Length, done);
	}

	/// <summary>
	/// Only visible forms count, so a hidden chooser reads as gone.
	/// </summary>
	static T Up<T>() where T : Form
	{
		foreach (Form f in Application.OpenForms)
			if (f is T && f.Visible) return (T)f;
		return null;
	}

	/// <summary>
	/// Message boxes are found among the open forms by their type name, and OnMessage reads their
	/// text through reflection.
	/// </summary>
	static Form Message()
	{
		foreach (Form f in Application.OpenForms)
			if (f.GetType().Name == "MessageBoxForm" && f.Visible) return f;
		return null;
	}

	static Func<bool> OnChooser(Action<SymChooser> act)
	{
		return delegate
		{
			SymChooser c = Up<SymChooser>();
			// Waits while a message box is over the chooser.
			if (c == null || Message() != null) return false;
			act(c);
			return true;
		};
	}

	static Func<bool> OnMain(Action<TrainerMainWin> act)
	{
		return delegate
		{
			// The main window is enabled again only once the chooser's loop has returned.
			if (Up<SymChooser>() != null || Message() != null || !Up<TrainerMainWin>().Enabled) return false;
			act(Up<TrainerMainWin>());
			return true;
		};
	}

	// Checks the message box's text and closes it.
	static Func<bool> OnMessage(string text)
	{
		return delegate
		{
			Form m = Message();
			if (m == null) return false;
			Assert.Equal(text, m.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(m));
			m.Close();
			return true;
		};
	}

	static T Get<T>(Form f, string name) where T : Control
	{
		// Searches nested controls too; a missing name throws, and Play records that as the step's
		// failure.
		return (T)f.Controls.Find(name, true)[0];
	}

	static void Click(Form f, string button)
	{
		Get<Button>(f, button).PerformClick();
	}

	static ListBox.ObjectCollection Items(SymChooser c)
	{
		return Get<ListBox>(c, "SymbolsLB").Items;
	}

	static void Choose(SymChooser c, int row)
	{
		Get<ListBox>(c, "SymbolsLB").SelectedIndex = row;
		Click(c, "TrainB");
	}

	static string Output(Form m)
	{
		return Get<TextBox>(m, "tb_Outputs").Text;
	}

	// One stroke with the pen on the writing panel.
	static void Write(Form m)
	{
		Panel panel = Get<Panel>(m, "writingPanel");
		// Raised through the panel's On methods so the ink collector's handlers run: the press
		// starts a stroke, and the release adds its point through the move handler, giving one
		// three-point stroke.
		Ui.Raise(panel, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 20, 20, 0));
		Ui.Raise(panel, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, 40, 60, 0));
		Ui.Raise(panel, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 60, 20, 0));
	}

	static void FileMenu(Form m, int item)
	{
		// Item 0 closes without saving and item 1 saves first, as the close tests below show.
		m.Menu.MenuItems[0].MenuItems[item].PerformClick();
	}

	string TrainingFile(string code)
	{
		// Uses NameChecker's naming so tests can create files that the trainer will star and check
		// the files it writes.
		return NameChecker.FileFor(dir, code);
	}

	[Fact]
	public void StartOpensTheMainWindowWithTheChooserOverIt()
	{
		// Program.Main reads the working folder and makes "Training" there; the chooser lists the
		// 26 upper-case rows first, then the math symbols starting with "zero".
		Play(Program.Main, new Func<bool>[] { OnChooser(c =>
		{
			TrainerMainWin m = Up<TrainerMainWin>();
			Assert.Equal("Math Handwriting Trainer", m.Text);
			Assert.Same(m, c.Owner);
			Assert.Equal("[Upper Case] A", Items(c)[0]);
			Assert.Equal("[Upper Case] Z", Items(c)[25]);
			Assert.Equal("zero", Items(c)[26]);
			Click(c, "b_Exit");
		}) });
		Assert.True(Directory.Exists("Training"));
	}

	[Fact]
	public void ChoosingASymbolNamesItInTheMainWindow()
	{
		// An empty file is enough for b to get its star.
		File.WriteAllText(TrainingFile("b"), "");
		Run(OnChooser(c => Click(c, "TrainB")),
			OnMessage("Please Select A Symbol to Train"),
			OnChooser(c =>
			{
				// Ticking lower case replaces the list, and row 26 is alpha with code @x61.
				Ui.Raise(Get<CheckBox>(c, "LowerCaseCB"), "OnClick", EventArgs.Empty);
				Assert.Equal("[Lower Case] a", Items(c)[0]);
				Assert.Equal("* [Lower Case] b", Items(c)[1]);
				Assert.Equal("[Lower Case] alpha", Items(c)[26]);
				Choose(c, 26);
			}),
			OnMain(m =>
			{
				Assert.Equal("You have choosen to Train: alpha with Code : @x61, training reset to 0 trained", Output(m));
				FileMenu(m, 0);
			}));
	}

	[Fact]
	public void AddToTrainingCountsSamplesWithInk()
	{
		// Adding before any symbol is chosen raises the message while the chooser is up.
		Run(OnChooser(c => Ui.Raise(Get<Button>(main, "b_AddSample"), "OnClick", EventArgs.Empty)),
			OnMessage("Please select a symbol"),
			OnChooser(c => Choose(c, 0)),
			OnMain(m =>
			{
				// With no ink, adding a sample only repeats the chosen-symbol text.
				Click(m, "b_AddSample");
				Assert.StartsWith("You have choosen to Train: A", Output(m));
				Write(m);
				Click(m, "b_AddSample");
				Assert.Equal("Just Added Sample To Training, have now trained: 1 with this method", Output(m));
				// Two strokes before one add still count as one sample.
				Write(m);
				Write(m);
				Click(m, "b_AddSample");
				Assert.Equal("Just Added Sample To Training, have now trained: 2 with this method", Output(m));
				FileMenu(m, 0);
			}));
	}

	[Fact]
	public void SaveTrainingWritesTheFileAndStarsTheSymbol()
	{
		// Saving with no samples shows the message, returns to the chooser and writes no file.
		Run(OnChooser(c => Choose(c, 1)),
			OnMain(m => Click(m, "b_SaveTraining")),
			OnMessage("Must train at least one sample before saving"),
			OnChooser(c =>
			{
				Assert.False(File.Exists(TrainingFile("B")));
				Choose(c, 1);
			}),
			OnMain(m =>
			{
				Write(m);
				Click(m, "b_AddSample");
				// Saving also returns to the chooser, where B now has its star.
				Click(m, "b_SaveTraining");
			}),
			OnChooser(c =>
			{
				Assert.True(File.Exists(TrainingFile("B")));
				Assert.Equal("* [Upper Case] B", Items(c)[1]);
				Click(c, "b_Exit");
			}));
	}

	[Fact]
	public void AbortReturnsToTheChooserWithTheCountReset()
	{
		// Abort returns to the chooser; choosing C again resets the count, so saving is refused
		// and no file is written.
		Run(OnChooser(c => Choose(c, 2)),
			OnMain(m =>
			{
				Write(m);
				Click(m, "b_AddSample");
				Click(m, "b_TrainNew");
			}),
			OnChooser(c => Choose(c, 2)),
			OnMain(m =>
			{
				Assert.Equal("You have choosen to Train: C with Code : C, training reset to 0 trained", Output(m));
				Click(m, "b_SaveTraining");
			}),
			OnMessage("Must train at least one sample before saving"),
			OnChooser(c => Click(c, "b_Exit")));
		Assert.False(File.Exists(TrainingFile("C")));
	}

	[Fact]
	public void ClearScreenDropsTheInk()
	{
		Run(OnChooser(c => Choose(c, 0)),
			OnMain(m =>
			{
				// Clearing drops the ink, so the following add takes no sample and the output text
				// stays as it was.
				Write(m);
				Click(m, "b_ClearScreen");
				Assert.Equal("Just Cleared Screen", Output(m));
				Click(m, "b_AddSample");
				Assert.Equal("Just Cleared Screen", Output(m));
				FileMenu(m, 0);
			}));
	}

	[Fact]
	public void DeleteSelectedRemovesTheFileAndTheStar()
	{
		// The file makes A starred; the second delete finds no file and shows the failure message.
		File.WriteAllText(TrainingFile("A"), "");
		Run(OnChooser(c =>
			{
				Assert.Equal("* [Upper Case] A", Items(c)[0]);
				Click(c, "b_Delete");
			}),
			OnMessage("Please Select A Symbol to Delete"),
			OnChooser(c =>
			{
				Get<ListBox>(c, "SymbolsLB").SelectedIndex = 0;
				Click(c, "b_Delete");
				Assert.False(File.Exists(TrainingFile("A")));
				Assert.Equal("[Upper Case] A", Items(c)[0]);
				Get<ListBox>(c, "SymbolsLB").SelectedIndex = 0;
				Click(c, "b_Delete");
			}),
			OnMessage("Unable to Delete File for some reason"),
			OnChooser(c => Click(c, "b_Exit")));
	}

	[Fact]
	public void StopTrainingRunsPostTrainAndEnds()
	{
		TextBox output = null;
		Run(OnChooser(c =>
		{
			// The output box is taken before Exit because main is disposed afterwards.
			output = Get<TextBox>(main, "tb_Outputs");
			Click(c, "b_Exit");
		}));
		Assert.True(main.IsDisposed);
		Assert.Equal("PostTrain Complete", output.Text);
	}

	// Adds one sample of A, then closes through the File menu's item; gives the last output.
	string CloseWithASample(int item)
	{
		TextBox output = null;
		Run(OnChooser(c => Choose(c, 0)),
			OnMain(m =>
			{
				output = Get<TextBox>(m, "tb_Outputs");
				Write(m);
				Click(m, "b_AddSample");
				FileMenu(m, item);
			}));
		return output.Text;
	}

	[Fact]
	public void CloseWithoutSavingDropsTheSamples()
	{
		Assert.Equal("PostTrain Complete", CloseWithASample(0));
		Assert.False(File.Exists(TrainingFile("A")));
	}

	[Fact]
	public void CloseAndSaveWritesTheSamples()
	{
		Assert.Equal("PostTrain Complete", CloseWithASample(1));
		Assert.True(File.Exists(TrainingFile("A")));
	}

	[Fact]
	public void NameChecker_DeleteFailsWithoutAFile()
	{
		// The table is filled only by reloadTable, so a file written after construction is unseen
		// until the reload, while deleteFile goes by the disk.
		NameChecker nc = new NameChecker(dir);
		Assert.False(nc.deleteFile("A"));
		File.WriteAllText(TrainingFile("A"), "");
		Assert.False(nc.containsName("A"));
		nc.reloadTable();
		Assert.True(nc.containsName("A"));
		Assert.True(nc.deleteFile("A"));
		Assert.False(nc.containsName("A"));
		Assert.False(nc.deleteFile("A"));
	}

	[Fact]
	public void NameChecker_CodesThatDifferInCaseOrHoldSlashesHaveTheirOwnFiles()
	{
		// Hex-named files keep "a" apart from "A" and let "/" and "@xF2" have files of their own.
		foreach (string code in new string[] { "a", "A", "/", "@xF2" })
			File.WriteAllText(TrainingFile(code), "");
		NameChecker nc = new NameChecker(dir);
		Assert.True(nc.deleteFile("a"));
		Assert.True(nc.containsName("A"));
		Assert.True(nc.containsName("/"));
		Assert.True(nc.containsName("@xF2"));
		Assert.False(nc.containsName("@xE5"));
	}

	[Fact]
	public void NameChecker_AMissingFolderHoldsNoNames()
	{
		// A missing folder leaves the table empty, and deleteFile finds no file.
		NameChecker nc = new NameChecker(Path.Combine(dir, "missing"));
		Assert.False(nc.containsName("A"));
		Assert.False(nc.deleteFile("A"));
	}
}
