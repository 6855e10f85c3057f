/*
 * Holds two string settings, Language and FormSize, and reads or writes them as XML through
 * XmlSerializer. LoadXml returns a new instance read from an existing file. If the file is
 * missing, it writes the current values to the path and returns itself, so callers must keep the
 * returned object. SaveBin and LoadBin follow the same steps, but SaveBin reports errors in a
 * message box instead of returning false.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using System.Windows.Forms;

namespace PowerDialog
{
    [System.Serializable]
    public class Ini
    {
        private String m_language;
        private String m_formsize;

        /// <summary>
        /// XmlSerializer builds objects through this parameterless constructor, so a setting absent
        /// from the file keeps these defaults.
        /// </summary>
        public Ini()
        {
            this.m_language = "Default";
            this.m_formsize = "Normal";
        }
        public String Language
        {
            get
            {
                return this.m_language;
            }
            set
            {
                this.m_language = value;
            }
        }
        public String FormSize
        {
            get
            {
                return this.m_formsize;
            }
            set
            {
                this.m_formsize = value;
            }
        }
		
		public bool SaveXml(String path)
		{
			try
			{
				// FileMode.Create cannot overwrite a read-only file, so the flag is cleared first.
				if (File.Exists(path))
				{
					FileInfo fi = new FileInfo(path);
					fi.Attributes &= ~FileAttributes.ReadOnly;
				}
				using (FileStream fs = new FileStream(path, FileMode.Create ,FileAccess.Write))
				{
					XmlSerializer xs = new XmlSerializer(this.GetType());
					xs.Serialize(fs,this);
					fs.Close();
				}
			}	
			catch(Exception)
			{
				return false;
			}
			return true;
		}
		
		public Ini LoadXml(String path)
		{
			if (File.Exists(path))
			{
				try
				{									
					using (FileStream fs = new FileStream(path,FileMode.Open,FileAccess.Read))
					{
						XmlSerializer xs = new XmlSerializer(typeof(Ini));
						return (Ini)xs.Deserialize(fs);
					}
				}
				catch(Exception ex)
				{
					MessageBox.Show(ex.ToString());
				}
			}
			else
			{
				// A missing file is created with the current values, so the next load finds one.
				this.SaveXml(path);
			}
			return this;
		}
		public void SaveBin(String path)
		{
			try
			{
				if (File.Exists(path))
				{
					FileInfo fi = new FileInfo(path);
					fi.Attributes &= ~FileAttributes.ReadOnly;
				}
				using (FileStream fs = new FileStream(path, FileMode.Create ,FileAccess.Write
	             ))
				{
					XmlSerializer xs = new XmlSerializer(typeof(Ini));
					xs.Serialize(fs,this);
					fs.Close();
				}
			}	
			catch(Exception e)
			{
				MessageBox.Show(e.ToString());
			}
		}
		
		public Ini LoadBin(String path)
		{
			if (File.Exists(path))
			{
				try
				{									
					using (FileStream fs = new FileStream(path,FileMode.Open,FileAccess.Read))
					{
						XmlSerializer xs = new XmlSerializer(typeof(Ini));
						return (Ini)xs.Deserialize(fs);
					}
				}
				catch(Exception ex)
				{
					MessageBox.Show(ex.ToString());
				}
			}
			else
			{
				this.SaveBin(path);
			}
			return this;
		}
	}
}
