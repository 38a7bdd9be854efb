// Stand-in for Microsoft.Ink, the Windows ink API, which no registry serves and which needs a
// pen device. It turns mouse strokes on a control into point lists: each press, drag and release
// while Enabled is one stroke, drawn as it is written and again when the control repaints.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Microsoft.Ink
{
	/// <summary>The strokes of an Ink, each one the points of one press, drag and release.</summary>
	public class Strokes : List<Point[]>
	{
	}

	public class Ink
	{
		private Strokes strokes = new Strokes();

		public Strokes Strokes
		{
			get { return strokes; }
		}

		public void DeleteStrokes()
		{
			strokes.Clear();
		}
	}

	public class InkCollector : IDisposable
	{
		private Control control;
		private Ink ink = new Ink();
		private List<Point> current;

		public bool Enabled;

		public InkCollector(IntPtr handle)
		{
			control = Control.FromHandle(handle);
			control.MouseDown += new MouseEventHandler(OnDown);
			control.MouseMove += new MouseEventHandler(OnMove);
			control.MouseUp += new MouseEventHandler(OnUp);
			control.Paint += new PaintEventHandler(OnPaint);
		}

		public Ink Ink
		{
			get { return ink; }
		}

		/// <summary>Stops collecting: the control's mouse and paint events are let go.</summary>
		public void Dispose()
		{
			control.MouseDown -= new MouseEventHandler(OnDown);
			control.MouseMove -= new MouseEventHandler(OnMove);
			control.MouseUp -= new MouseEventHandler(OnUp);
			control.Paint -= new PaintEventHandler(OnPaint);
		}

		private void OnDown(object sender, MouseEventArgs e)
		{
			if (!Enabled || e.Button != MouseButtons.Left) return;
			current = new List<Point>();
			current.Add(e.Location);
		}

		private void OnMove(object sender, MouseEventArgs e)
		{
			if (current == null) return;
			using (Graphics g = control.CreateGraphics())
				g.DrawLine(Pens.Black, current[current.Count - 1], e.Location);
			current.Add(e.Location);
		}

		private void OnUp(object sender, MouseEventArgs e)
		{
			if (current == null) return;
			OnMove(sender, e);
			ink.Strokes.Add(current.ToArray());
			current = null;
		}

		private void OnPaint(object sender, PaintEventArgs e)
		{
			foreach (Point[] stroke in ink.Strokes)
				if (stroke.Length > 1) e.Graphics.DrawLines(Pens.Black, stroke);
		}
	}
}
