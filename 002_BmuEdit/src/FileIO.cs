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

            // Try to write the file, return number of bytes written if successful
            try{
				System.IO.StreamWriter fFile = new System.IO.StreamWriter(sFile);
				fFile.WriteLine(sText);
				fFile.Close(); 
				System.IO.FileInfo fInfo   = new System.IO.FileInfo(sFile);
				numBytes=(int) (fInfo.Length);
   				}
			catch{};

        // return info
      return numBytes;
    }

        // Returns string sText read from file String sFile
				//string sText = FileIO.ReadFromTextFile(string sFile);
        public static string ReadFromTextFile(string sFile)
        {
       // Result variable
       string sText="";

       // Read the file
			try{
				System.IO.StreamReader	fFile = new System.IO.StreamReader(sFile);
				sText = fFile.ReadToEnd();
				fFile.Close(); 
   				}
			catch{} ;
       // Returnn info
    return sText;
    }




    }
}
