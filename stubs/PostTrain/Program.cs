// Stand-in for PostTrain.exe, the recogniser's post-training program, which is not rebuilt here.
// The trainer runs it on every close and waits for it; it only says what it is and exits 0.
using System;

class PostTrain
{
	static int Main()
	{
		Console.WriteLine("PostTrain stand-in: nothing to do.");
		return 0;
	}
}
