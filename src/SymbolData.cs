/*
 * Holds a table of symbol names and codes read from a tab-separated text file, kept as two
 * ArrayLists where entry i of names pairs with entry i of codes. ReadData loads or reloads the
 * table and remembers the file so the parameterless overload can reread it. The lookups scan the
 * lists linearly and return the first match or null.
 */
using System;
using System.IO;
using System.Collections;

namespace MathSpeakWrite
{
    	public class SymbolData
    	{
        	public ArrayList names;
        	public ArrayList codes;
        	public string lastfn;

        	public SymbolData()
        	{
            	names = new ArrayList();
            	codes = new ArrayList();
        	}

        	public void ReadData ()
        	{
            	ReadData(lastfn);
        	}

        	/// <summary>
        	/// Each line is split at its first tab only, so a code may contain further tabs. A line
        	/// without a tab, a blank one included, holds no symbol and is skipped.
        	/// </summary>
        	public void ReadData (string fn)
        	{
            	StreamReader reader = new StreamReader(fn);
            	String line;
            	string[] stringSeparators = {"\t"};
            	string[] result;
            	string name;
            	string code;

            	// Fresh lists replace the old ones, so rereading a file does not append
            	// duplicates.
            	names = new ArrayList();
            	codes = new ArrayList();
            	lastfn = fn;

            	while (true)
            	{
                	try
                	{
                    	line = reader.ReadLine();
                    	if (line == null)
                        	break;

                    	result = line.Split(stringSeparators, 2, StringSplitOptions.None);
                    	if (result.Length < 2)
                        	continue;
                    	name = result[0];
                    	code = result[1];     

                    	names.Add(name);
                    	codes.Add(code);
                	}
                	catch (IOException)
                	{
                    	// An IOException while reading ends the loop but keeps the pairs already
                    	// read.
                    	break;
                	}
            	}
            	reader.Close();
        	}

        	public string NameN (int n)
        	{
            	// The index must be within the list; the ArrayList indexer throws
            	// ArgumentOutOfRangeException otherwise.
            	return (string)names[n];
        	}

       		public string CodeN (int n)
        	{
            	return (string)codes[n];
        	}
		
		// given a code, returns the corresponding name
		public string NameCorrespondingToCode (string code)
		{
			for (int i = 0; i<codes.Count; i++)
			{
				// String == compares values, so when codes repeat the first entry with an equal
				// code wins.
				if ((string)codes[i] == code)
				{
					return (string)names[i] ;
				}
			}
			return null;
		}
		
		public string CodeCorrespondingToName (string name)
		{
			for (int i = 0; i<names.Count; i++)
			{
				if ((string)names[i] == name)
				{
					return (string)codes[i];
				}
			}
			return null;
		}

        	public int NumSyms (int n)
        	{
            		// The count of codes, which ReadData keeps equal to the count of names by
            		// adding them in pairs.
            		return codes.Count;
        	}
    	}
}
