// Stand-in for the Unity engine (the host): WWWForm, a form posted by WWW (url-encoded, or multipart with files).
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public sealed class WWWForm
    {
        /// <summary>
        /// The boundary is one fixed string in this stub, where Unity makes a random one for each
        /// form.
        /// </summary>
        private const string Boundary = "----UnityFormBoundary7a3c";
        private readonly List<string> m_Names = new List<string>();
        private readonly List<byte[]> m_Values = new List<byte[]>();
        private readonly List<string> m_FileNames = new List<string>();
        private readonly List<string> m_Types = new List<string>();
        private bool m_Multipart;

        public void AddField(string fieldName, string value) { AddField(fieldName, value, Encoding.UTF8); }
        public void AddField(string fieldName, string value, Encoding e) { Add(fieldName, e.GetBytes(value ?? ""), null, null); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
        public void AddBinaryData(string fieldName, byte[] contents) { AddBinaryData(fieldName, contents, null, null); }
        public void AddBinaryData(string fieldName, byte[] contents, string fileName) { AddBinaryData(fieldName, contents, fileName, null); }
        public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
        {
            m_Multipart = true;
            Add(fieldName, contents, fileName ?? fieldName + ".dat", mimeType ?? "application/octet-stream");
        }
        private void Add(string name, byte[] value, string fileName, string type)
        {
            m_Names.Add(name); m_Values.Add(value); m_FileNames.Add(fileName); m_Types.Add(type);
        }

        public Hashtable headers
        {
            get
            {
                Hashtable h = new Hashtable();
                h["Content-Type"] = m_Multipart ? "multipart/form-data; boundary=\"" + Boundary + "\"" : "application/x-www-form-urlencoded";
                return h;
            }
        }

        public byte[] data
        {
            get
            {
                MemoryStream s = new MemoryStream();
                for (int i = 0; i < m_Names.Count; i++)
                {
                    if (m_Multipart)
                    {
                        string head = "--" + Boundary + "\r\nContent-Disposition: form-data; name=\"" + m_Names[i] + "\""
                            + (m_FileNames[i] != null ? "; filename=\"" + m_FileNames[i] + "\"\r\nContent-Type: " + m_Types[i] : "") + "\r\n\r\n";
                        Write(s, head); s.Write(m_Values[i], 0, m_Values[i].Length); Write(s, "\r\n");
                    }
                    else
                    {
                        if (i > 0) Write(s, "&");
                        Write(s, WWW.EscapeURL(m_Names[i]) + "=" + WWW.EscapeURL(Encoding.UTF8.GetString(m_Values[i])));
                    }
                }
                if (m_Multipart) Write(s, "--" + Boundary + "--\r\n");
                return s.ToArray();
            }
        }
        private static void Write(Stream s, string text) { byte[] b = Encoding.UTF8.GetBytes(text); s.Write(b, 0, b.Length); }
    }
}
