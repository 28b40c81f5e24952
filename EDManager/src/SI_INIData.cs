/*
 * Keeps a list of sequence folders whose first entry is a default folder under common application
 * data, followed by user folders stored in the INI file's "SI" section. Loading trims the list to
 * the default, then appends folders read by count and numbered keys; saving writes the entries
 * after the first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MyLibrary;

namespace EDManager
{
    class SI_INIData
    {
        //Start SI
        private string appDataFolder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);

        private string seqDefaultFolder;
        private List<string> seqListFolders;

        //End SI

        private string fileName;
        private string sectionName;
        public string SeqDefaultFolder { get => seqDefaultFolder; set => seqDefaultFolder = value; }
        public List<string> SeqListFolders { get => seqListFolders; set => seqListFolders = value; }

        public SI_INIData(string fileName)
        {
            this.fileName = fileName;
            sectionName = "SI";

            seqDefaultFolder = appDataFolder + @"\Zive Lab\Device Centre\SI\Sequence Data";
            seqListFolders = new List<string>();
            seqListFolders.Add(seqDefaultFolder);

        }

        public void LoadINIFille()
        {
            //Load from INI file
            IniReadWrite ini = new IniReadWrite();
            //First, remove previouse settings.
            int cc = seqListFolders.Count;
            // Removes index 1 once per extra entry, so only the default at index 0 remains; 4
            // entries give 3 removals.
            for(int i=1;i<cc;i++)seqListFolders.RemoveAt(1);

            // A missing count key reads as "0" and adds nothing; a non-numeric value makes
            // Convert.ToInt32 throw.
            int folderCount = Convert.ToInt32(ini.INIReadValue(sectionName, "SequenceUserFolderCount", "0", fileName));
            for (int i = 1; i <= folderCount; i++)
                seqListFolders.Add(ini.INIReadValue(sectionName, "SequenceUserFolder" + i.ToString(), "", fileName));
        }

        public void SaveINIFile()
        {
            //Save to INI file 
            IniReadWrite ini = new IniReadWrite();

            // The default at index 0 is not saved, so 3 entries write a count of 2 and keys
            // SequenceUserFolder1 and SequenceUserFolder2.
            int folderCount = seqListFolders.Count - 1;
            ini.INIWriteValue(sectionName, "SequenceUserFolderCount", folderCount.ToString(), fileName);
            for (int i = 1; i <= folderCount; i++)
            {
                ini.INIWriteValue(sectionName, "SequenceUserFolder" + i.ToString(), seqListFolders[i], fileName);
            }           
        }
    }
}
