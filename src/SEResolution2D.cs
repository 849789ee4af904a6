/*
 * Maps screen height to a resolution value, using a configuration resource of height borders. The
 * constructor reads a default attribute and the Resolution elements (border attribute, value as
 * text) into a dictionary sorted by border. Any parse problem becomes
 * SEParsingConfigFileException.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Xml;

public class SEResolution2D : SEAppComponent 
{
	public static string CONFIG_FILE = "Config/Resolution2D";
	
	private int defaultResolution;
	private SortedDictionary<int, int> resolutions;
	
	public SEResolution2D()
	{
		LoadConfigurationFromConfigFile();
	}
	
	public int DefaultResolution
	{
		get
		{
			return defaultResolution;
		}
	}
	
	public int GetResolutionForHeight(int height)
	{
		// Returns the value of the largest border strictly below height, or 0 when height does not
		// exceed the smallest border; defaultResolution is not used here. Example: borders 480→1
		// and 960→2 give 1 for 800, 1 for 960, 2 for 1000 and 0 for 300.
		int resolution = 0;
		
		foreach(var kvp in resolutions)
		{
			if(height > kvp.Key)
			{
				resolution = kvp.Value;
			}
			else 
			{
				break;
			}
		}
		
		return resolution;
	}
	
	public int GetCurrentResolution()
	{
		return GetResolutionForHeight(Screen.height);
	}
	
	/*
	 * Private methods
	 */
	private void LoadConfigurationFromConfigFile()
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
			throw new SEConfigFileNotFoundException(CONFIG_FILE, typeof(SEResolution2D));
		}
	}
	
	private void InitConfigurationFromXml(XmlDocument xmlConfigFile)
	{
		try
		{
			XmlElement root = xmlConfigFile.DocumentElement;
			
			// //@default takes the first attribute named default anywhere in the document.
			defaultResolution = int.Parse(root.SelectSingleNode("//@default").Value);
		
			XmlNodeList resNodes = root.SelectNodes("//Resolution");	
			resolutions = new SortedDictionary<int, int>();
			foreach (XmlNode resNode in resNodes) 
			{
				XmlElement resElem = resNode as XmlElement;
				int border = int.Parse(resElem.GetAttribute("border"));
				int resolution = int.Parse(resElem.InnerText);

				resolutions.Add(border, resolution);
			}
		} 
		catch(Exception e) 
		{
			throw new SEParsingConfigFileException(CONFIG_FILE, typeof(SEResolution2D), e);	
		}
	}
}
