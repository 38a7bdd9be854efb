/*
 * Lists the symbols that can be trained and lets the user pick one to train or delete. The list
 * holds one case set (lower or upper, chosen by the checkbox) followed by the syms set. Entries
 * whose code aNC.containsName reports get a "* " mark. setupLB rebuilds the list box together with
 * two index-aligned ArrayLists of names and codes, and it runs again after each case toggle and
 * each delete. Train stores the pick in public fields and hides the form, while closing the form
 * clears those fields to null.
 */
namespace MathSpeakWrite
{
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    public class SymChooser : Form
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        private SymbolData syms;
        private SymbolData lower;
        private SymbolData upper;

        private System.Windows.Forms.ListBox SymbolsLB;
        private System.Windows.Forms.CheckBox LowerCaseCB;
        public string selName;
        public string selCode;

        public NameChecker aNC;

        /// <summary>
        /// presNames and presCodes stay index-aligned with SymbolsLB.Items, because setupLB appends
        /// to all three together for every entry.
        /// </summary>
        private System.Collections.ArrayList presNames;
        private System.Collections.ArrayList presCodes;
        private System.Windows.Forms.FontDialog fontDialog1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button b_Exit;
        private System.Windows.Forms.Button TrainB;
        private System.Windows.Forms.Button b_Delete;
        private TrainerMainWin myParent;

        /// <summary>
        /// All fields must be set before setupLB runs, since it reads aNC, lower, upper and syms.
        /// </summary>
        public SymChooser(SymbolData syms, SymbolData lower, SymbolData upper, NameChecker aNC, TrainerMainWin parentF)
        {
            InitializeComponent();
            this.aNC = aNC;

            this.syms = syms;
            this.lower = lower;
            this.upper = upper;
            presCodes = new ArrayList();
            presNames = new ArrayList();

            myParent = parentF;

            setupLB();
        }

        /// <summary>
        /// For example, if lower holds names a and b and syms holds +, the items are "[Lower Case]
        /// a", "[Lower Case] b" and "+". Index 2 of presCodes then holds the code for "+". Prefixes
        /// appear only in the displayed text, and presNames keeps the bare name.
        /// </summary>
        public void setupLB()
        {
            // The table is reloaded first so that the "* " marks reflect the current state, such
            // as right after a delete.
            aNC.reloadTable();

            // All three collections are cleared together so their indices stay aligned.
            SymbolsLB.Items.Clear();
            presCodes.Clear();
            presNames.Clear();
            string aName;
            if (LowerCaseCB.Checked)
            {
                foreach(string n in lower.names)
                {
                    aName = "[Lower Case] " + n;
                    aName = aNC.containsName(lower.CodeCorrespondingToName(n)) ? ("* " + aName) : aName;
                    presCodes.Add(lower.CodeCorrespondingToName(n));
                    presNames.Add(n);
                    SymbolsLB.Items.Add(aName);
                }
            } else
            {
                foreach(string n in upper.names)
                {
                    aName = "[Upper Case] " + n;
                    aName = aNC.containsName(upper.CodeCorrespondingToName(n)) ? ("* " + aName) : aName;
                    presCodes.Add(upper.CodeCorrespondingToName(n));
                    presNames.Add(n);
                    SymbolsLB.Items.Add(aName);
                }
            }

            foreach(string n in syms.names)
            {
                presCodes.Add(syms.CodeCorrespondingToName(n));
                presNames.Add(n);
                SymbolsLB.Items.Add(aNC.containsName(syms.CodeCorrespondingToName(n)) ? ("* " + n) : n);
            }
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
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SymbolsLB = new System.Windows.Forms.ListBox();
            this.LowerCaseCB = new System.Windows.Forms.CheckBox();
            this.TrainB = new System.Windows.Forms.Button();
            this.fontDialog1 = new System.Windows.Forms.FontDialog();
            this.label1 = new System.Windows.Forms.Label();
            this.b_Exit = new System.Windows.Forms.Button();
            this.b_Delete = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // SymbolsLB
            // 
            this.SymbolsLB.Location = new System.Drawing.Point(8, 32);
            this.SymbolsLB.Name = "SymbolsLB";
            this.SymbolsLB.Size = new System.Drawing.Size(200, 381);
            this.SymbolsLB.TabIndex = 1;
            // 
            // LowerCaseCB
            // 
            this.LowerCaseCB.Location = new System.Drawing.Point(8, 416);
            this.LowerCaseCB.Name = "LowerCaseCB";
            this.LowerCaseCB.Size = new System.Drawing.Size(208, 24);
            this.LowerCaseCB.TabIndex = 2;
            this.LowerCaseCB.Text = "Use Lower Case for Letters + Greek";
            this.LowerCaseCB.Click += new System.EventHandler(this.LowerCaseCB_Click);
            // 
            // TrainB
            // 
            this.TrainB.Location = new System.Drawing.Point(8, 440);
            this.TrainB.Name = "TrainB";
            this.TrainB.Size = new System.Drawing.Size(200, 24);
            this.TrainB.TabIndex = 3;
            this.TrainB.Text = "Train Selected Symbol";
            this.TrainB.Click += new System.EventHandler(this.TrainB_Click);
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(8, 8);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(200, 16);
            this.label1.TabIndex = 4;
            this.label1.Text = "Please Select a Symbol to Train";
            this.label1.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // b_Exit
            // 
            this.b_Exit.Location = new System.Drawing.Point(112, 472);
            this.b_Exit.Name = "b_Exit";
            this.b_Exit.Size = new System.Drawing.Size(96, 24);
            this.b_Exit.TabIndex = 5;
            this.b_Exit.Text = "Stop Training";
            this.b_Exit.Click += new System.EventHandler(this.b_Exit_Click);
            // 
            // b_Delete
            // 
            this.b_Delete.Location = new System.Drawing.Point(8, 472);
            this.b_Delete.Name = "b_Delete";
            this.b_Delete.Size = new System.Drawing.Size(96, 24);
            this.b_Delete.TabIndex = 6;
            this.b_Delete.Text = "Delete Selected";
            this.b_Delete.Click += new System.EventHandler(this.b_Delete_Click);
            // 
            // SymChooser
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(216, 502);
            this.ControlBox = false;
            this.Controls.Add(this.b_Delete);
            this.Controls.Add(this.b_Exit);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.TrainB);
            this.Controls.Add(this.LowerCaseCB);
            this.Controls.Add(this.SymbolsLB);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SymChooser";
            this.ShowInTaskbar = false;
            this.Text = "Symbol Chooser";
            this.Load += new System.EventHandler(this.SymChooser_Load);
            this.Closed += new System.EventHandler(this.SymChooser_Closed);
            this.ResumeLayout(false);

        }
        #endregion

        private void LowerCaseCB_Click(object sender, System.EventArgs e)
        {
            setupLB();
            this.Refresh();
        }

        private void TrainB_Click(object sender, System.EventArgs e)
        {
            // SelectedIndex is -1 when nothing is selected.
            int selIndex = this.SymbolsLB.SelectedIndex;
            if (selIndex < 0)
            {
                MessageBox.Show("Please Select A Symbol to Train");
            }
            else
            {
                // The index lookup depends on the alignment that setupLB keeps.
                selName = (string)presNames[selIndex];
                selCode = (string)presCodes[selIndex];

                // Hiding rather than closing keeps selName and selCode set for whoever reads them,
                // because the Closed handler would clear them.
                this.Hide();
            }
        }

        private void SymChooser_Closed(object sender, System.EventArgs e)
        {
            selName = null;
            selCode = null;
        }

        private void SymChooser_Load(object sender, System.EventArgs e)
        {

        }

        private void b_Exit_Click(object sender, System.EventArgs e)
        {
            // The form closes first, so its Closed handler has already nulled the selection before
            // the parent is told to close without saving.
            this.Close();
            myParent.CloseWithoutSaving();
        }

        private void b_Delete_Click(object sender, System.EventArgs e)
        {
            int selIndex = this.SymbolsLB.SelectedIndex;
            if (selIndex < 0)
            {
                MessageBox.Show("Please Select A Symbol to Delete");
            } else
            {
                // This local variable shadows the public selCode field, which stays unchanged.
                string selCode = (string)presCodes[selIndex];
                if (! aNC.deleteFile(selCode))
                    MessageBox.Show("Unable to Delete File for some reason");
                
                // The list is rebuilt whether or not the delete succeeded, so the marks track what
                // aNC now reports.
                setupLB();
                this.Refresh();
            }
        }
    }
}
