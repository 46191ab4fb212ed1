using System;
using System.Windows.Forms;

namespace BmuEdit
{
    public class FileIO
    {
        // Save text in String sText to file String sFile
        //   numBytes = FileIO.WriteToTextFile (sFile, sText);
        public static int WriteToTextFile(string sFile, string sText)
        {
            int numBytes = 0;

            // Write the file, return number of bytes written; a file that can't be written throws
            // to the caller
				using (System.IO.StreamWriter fFile = new System.IO.StreamWriter(sFile))
					fFile.WriteLine(sText);
				System.IO.FileInfo fInfo   = new System.IO.FileInfo(sFile);
				numBytes=(int) (fInfo.Length);

        // return info
      return numBytes;
    }

        // Returns string sText read from file String sFile
				//string sText = FileIO.ReadFromTextFile(string sFile);
        public static string ReadFromTextFile(string sFile)
        {
       // Result variable
       string sText="";

       // Read the file; a file that can't be read throws to the caller
			using (System.IO.StreamReader	fFile = new System.IO.StreamReader(sFile))
				sText = fFile.ReadToEnd();
       // Returnn info
    return sText;
    }




    }
}
