/*
 * Holds a file name and an untyped list of sequence items. Both constructors create an empty list,
 * and StructSequence casts each item to Sequence when it converts the list for the device.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using MyLibrary;


namespace MyLibrary
{
	[Serializable()]
	public class FileSequence
	{
		private List<object> items;
        public List<object> Items
        {
            get { return items; }
            set { items = value; }
        }

		private string fileName;
        public string FileName
        {
            get { return fileName; }
            set { fileName = value; }
        }

		

		#region Constructor

		public FileSequence()
		{
			Items = new List<object>();
		}

		public FileSequence(string fileName)
		{
			Items = new List<object>();
			this.FileName = fileName;
		}
		#endregion

	}
}
