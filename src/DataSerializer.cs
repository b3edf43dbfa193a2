/*
 * Saves any object as UTF-8 XML to one fixed file and reads it back as a requested type. Save and
 * Load both get their path from getFilePath, so every call shares the same file. Delete removes
 * that file.
 */
using UnityEngine;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Text;

public class DataSerializer
{
	public static void Save(object pObject)
	{
		Save(pObject,getFilePath());
	}
	
	public static T Load<T>()
	{		
		// The private overload returns null when no save file exists.
		return (T)Load<T>(getFilePath());
	}
	
	private static void Save(object pObject, string filePath)
	{
		// FileMode.Create replaces any earlier save file.
		Stream stream = File.Open(filePath, FileMode.Create);
  		if (stream != null)
  		{
	   		string xmlizedString = SerializeObject(pObject);
	    	StreamWriter streamWriter = new StreamWriter(stream);
	    	streamWriter.Write(xmlizedString);
	    	// Closing the writer flushes the XML and also closes the file stream.
	    	streamWriter.Close();
  		}
	}
	
	private static object Load <T>(string filePath)
	{
		if (File.Exists(filePath))
  		{		
		    using(StreamReader streamReader = File.OpenText(filePath)) {
		    	string fileContents = streamReader.ReadToEnd();
		    	return DeserializeObject<T>(fileContents);
		    }
	  	}
		return null;
	} 
	
	private static string SerializeObject(object pObject)
	{
		MemoryStream memoryStream = new MemoryStream();
		XmlSerializer xs = new XmlSerializer(pObject.GetType());
		XmlTextWriter xmlTextWriter = new XmlTextWriter(memoryStream, Encoding.UTF8);
		xs.Serialize(xmlTextWriter, pObject);
		// BaseStream is the memory stream the writer filled, so ToArray returns the serialized
		// bytes.
		memoryStream = (MemoryStream)xmlTextWriter.BaseStream;
		string xmlizedString = UTF8ByteArrayToString(memoryStream.ToArray());
		return xmlizedString;
	}
	
	private static object DeserializeObject<T>(string pXmlizedString)
	{
		XmlSerializer xs = new XmlSerializer(typeof(T));
		MemoryStream memoryStream = new MemoryStream(StringToUTF8ByteArray(pXmlizedString));
		XmlReaderSettings readerSettings = new XmlReaderSettings();
		// A null resolver keeps the reader from fetching external resources referenced in the
		// file.
		readerSettings.XmlResolver = null;
		return xs.Deserialize(XmlReader.Create(memoryStream, readerSettings));
	}
	
	private static string UTF8ByteArrayToString(byte[] data)
	{        
		UTF8Encoding encoding = new UTF8Encoding();
		string constructedString = encoding.GetString(data);
		return (constructedString);
	}
	
	private static byte[] StringToUTF8ByteArray(string data)
	{        
		UTF8Encoding encoding = new UTF8Encoding();
		byte[] byteArray = encoding.GetBytes(data);
		return (byteArray);
	}
	
	private static string getFilePath()
	{
		string fullBuildPath = Application.dataPath;
		string[] properties = fullBuildPath.Split('/');
		// The folder above the data folder names the file, e.g. "/Projects/Demo/Assets" gives
		// "Demo" and the path "<persistentDataPath>/Demo.sav".
		string projectNameThis = properties[properties.Length-2];
		
		string filePath = string.Empty;
		filePath = Application.persistentDataPath + "/" + projectNameThis + ".sav";
		return filePath;
	}
	
	public static void Delete()
	{
		string filePath = getFilePath();
		FileInfo fileInfo = new FileInfo(filePath);
		if(fileInfo.Exists)
		{
			fileInfo.Delete();
		}
		else
		{
			// A missing file is only logged. Nothing is thrown.
			Debug.LogError("Serialized object does not exist: "+filePath);
		}
	}
	
}
