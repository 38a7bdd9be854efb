/*
 * Shows the handwriting alternatives for the last character. changeAlts maps each code to a name
 * using the first SymbolData that knows it, then lists those names. When a name is picked and the
 * button is clicked, that name is mapped back to a code and both are passed to the callback.
 */
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace MathSpeakWrite
{
	public class AltsWindow : System.Windows.Forms.Form
	{
		private System.Windows.Forms.ListBox AltsBox;
		private System.Windows.Forms.Button button1;
		private System.ComponentModel.Container components = null;

		private SymbolData[] symData;
		/// <summary>
		/// Holds the names in the same order as the list, so a list index also indexes this.
		/// </summary>
		private ArrayList Names;

		private AltDel callback;
		
		public AltsWindow(SymbolData[] allSyms, AltDel aDel)
		{

			InitializeComponent();
			Names = new ArrayList();
			symData = allSyms;
			callback = aDel;
		}


		public void changeAlts(string[] arr)
		{
			AltsBox.Items.Clear();
			Names.Clear();
			for(int i = 0; i < arr.Length; i++) 
			{
				string current = null;
				foreach(SymbolData sym in symData)
				{
					current = sym.NameCorrespondingToCode(arr[i]);
					if(current != null) break;
				}

				if(current != null)
				{
					Names.Add(current);
					// The prefix is the code's position in arr, which differs from the list
					// position once a code has no name.
					AltsBox.Items.Add(i.ToString() + ":\t" + current);
				}
			}
			this.Refresh();
		}

		public void clearAlts() 
		{
			AltsBox.Items.Clear();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		//Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.AltsBox = new System.Windows.Forms.ListBox();
			this.button1 = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// AltsBox
			// 
			this.AltsBox.Location = new System.Drawing.Point(8, 8);
			this.AltsBox.Name = "AltsBox";
			this.AltsBox.Size = new System.Drawing.Size(216, 173);
			this.AltsBox.TabIndex = 0;
			// 
			// button1
			// 
			this.button1.Location = new System.Drawing.Point(8, 192);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(216, 24);
			this.button1.TabIndex = 1;
			this.button1.Text = "Replace Last Char With Selected";
			this.button1.Click += new System.EventHandler(this.B_ReplaceWith_Click);
			// 
			// AltsWindow
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(232, 222);
			this.ControlBox = false;
			this.Controls.Add(this.button1);
			this.Controls.Add(this.AltsBox);
			this.Name = "AltsWindow";
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.Manual;
			this.Text = "Handwriting Alternatives";
			this.ResumeLayout(false);

		}

		private void B_ReplaceWith_Click(object sender, System.EventArgs e)
		{
			int i = AltsBox.SelectedIndex;
			if(i == - 1) return;
			DoAltN(i);
		}

		/// <summary>
		/// n is a list position and must be below the count of listed names.
		/// </summary>
		public void DoAltN(int n) 
		{
			string replacementText;
			string symString = null;

			replacementText = (string) Names[n];
			foreach(SymbolData sym in symData)
			{
				symString = sym.CodeCorrespondingToName(replacementText);
				if(symString != null) break;
			}
			// The callback runs only when some SymbolData maps the name back to a code.
			if(symString != null)callback(replacementText, symString);
		}
	}

}
