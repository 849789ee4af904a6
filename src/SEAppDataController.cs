/*
 * Loads the application's persisted data from an XML file in Application.persistentDataPath and
 * writes it back. The configuration resource is read first, because its DataClass value names the
 * type that is later instantiated as the data object. The saved file's root element name picks the
 * wrapper type to deserialize. The wrapper is then upgraded through MapToNextVersion until that
 * returns null, and the result is handed to a new data object. Any load failure falls back to a
 * fresh data object with a null wrapper.
 */
using UnityEngine;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System;

public class SEAppDataController : SEAppComponent
{
	public static string CONFIG_FILE = "Config/AppDataController";
	public static string APP_DATA_FILE = "AppData.xml";
	
	string dataClass;
	
	SEIAppData appData;
	
	public SEAppDataController()
	{
		// Order matters: LoadAppData instantiates the type named by dataClass, and that field is
		// set only by this call.
		LoadConfigurationFromConfigFile();
		LoadAppData();
	}
	
	public SEIAppData AppData
	{
		get
		{
			return appData;
		}
	}
	
	public void LoadAppData()
	{
		try
		{
			XmlDocument appDataDoc = new XmlDocument();
			appDataDoc.XmlResolver = null;
			appDataDoc.Load(GetDataPath());
			
			// The serializer type comes from the root element name, not from the configured
			// dataClass field. Type.GetType with a bare name must resolve it, or XmlSerializer
			// fails and the catch below takes over.
			string dataClass = appDataDoc.DocumentElement.Name;
			Type WrapperType = Type.GetType(dataClass);
			
			XmlSerializer appDataSerializer = new XmlSerializer(WrapperType);
			XmlReader reader = new XmlNodeReader(appDataDoc);
			
			SEIAppDataWrapper dataWrapper = (SEIAppDataWrapper)appDataSerializer.Deserialize(reader);
			InitAppDataFromWrapper(dataWrapper);
			
		} catch(Exception e)
		{
			Debug.LogWarning(e.Message);
			// If dataClass does not resolve to a type, this throws from inside the catch and
			// escapes to the constructor's caller.
			appData = InstantiateDefaultAppData();
			appData.SetDataWrapper(null);
		}
	}
	
	public void SaveAppData()
	{
		try
		{
			// After a failed load the wrapper is null, so GetType throws below; the exception is
			// logged and nothing is written.
			SEIAppDataWrapper dataWrapper = appData.GetDataWrapper();
			
			XmlSerializer appDataSerializer = new XmlSerializer(dataWrapper.GetType());
			StreamWriter writer = new StreamWriter(GetDataPath());
			appDataSerializer.Serialize(writer, dataWrapper);
			writer.Close();
		} 
		catch(Exception e)
		{
			Debug.LogWarning(e.Message);		
		}
	}
	
	string GetDataPath()
	{
		return Application.persistentDataPath + "/" + APP_DATA_FILE;
	}
	
	void InitAppDataFromWrapper(SEIAppDataWrapper dataWrapper)
	{
		// mapujeme az narazime na poslednu verzi, kde muze vratit null
		SEIAppDataWrapper upgradedWrapper;
		while((upgradedWrapper = dataWrapper.MapToNextVersion()) != null)
		{
			dataWrapper = upgradedWrapper;
		}
		
		appData = InstantiateDefaultAppData();
		appData.SetDataWrapper(dataWrapper);
	}
	
	SEIAppData InstantiateDefaultAppData()
	{
		SEIAppData appData = (SEIAppData)Activator.CreateInstance(Type.GetType(dataClass));
		return appData;
	}
	
	void LoadConfigurationFromConfigFile()
	{
		TextAsset configFile = (Resources.Load(CONFIG_FILE)) as TextAsset;
		
		if(configFile != null) 
		{		
			XmlDocument xmlConfigFile = new XmlDocument();
			xmlConfigFile.LoadXml(configFile.text);
			InitConfigurationFromXml(xmlConfigFile);
		} 
		else 
		{	
			throw new SEConfigFileNotFoundException(CONFIG_FILE, typeof(SEAppDataController));
		}
	}
	
	void InitConfigurationFromXml(XmlDocument xmlConfigFile)
	{
		try
		{
			XmlElement root = xmlConfigFile.DocumentElement;
			
			XmlNodeList nodes = root.SelectNodes("//*");	
			foreach (XmlNode node in nodes) 
			{
				XmlElement element = node as XmlElement;
				if(element.Name == "DataClass")
				{
					dataClass = element.InnerText;
					break;
				}
			}
		} 
		catch(Exception e) 
		{
			throw new SEParsingConfigFileException(CONFIG_FILE, typeof(SEAppDataController), e);	
		}
	}
}
