using System;
using System.Reflection;
using System.Windows.Forms;

static class Ui
{
	/// <summary>Raises an event of a control through its protected On... method, as input would.</summary>
	public static void Raise(Control c, string method, EventArgs e)
	{
		typeof(Control).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance, null, new Type[] { e.GetType() }, null).Invoke(c, new object[] { e });
	}
}
