/*
 * Defines the exception types raised while application components start up, plus a static registry
 * that holds at most one SEAppComponent instance per concrete type. Components are created through
 * their parameterless constructor and later looked up by the same type argument. The static
 * constructor registers the touch-focus, text-localization and locale components before
 * SEApplication is first used.
 */
using System;
using System.Collections.Generic;

public class SEAppComponentRequiredException : SEAppInitException
{
	public SEAppComponentRequiredException(Type requiredType, Type componentType) : 
		base("Component required '" + requiredType + "' on component '" + componentType + "'")
	{
	}
	
	public SEAppComponentRequiredException(Type requiredType, Type componentType, Exception innerException) : 
		base("Component required '" + requiredType + "' on component '" + componentType + "'", innerException)
	{
	}
}

public class SEAppInitException : Exception
{
	public SEAppInitException(string message) : 
		base(message)
	{
	}
	
	public SEAppInitException(string message, Exception innerException) :
		base(message, innerException)
	{
	}
}

public class SEConfigFileNotFoundException : SEAppInitException
{
	public SEConfigFileNotFoundException(string configFile, Type componentType) : 
		base("Config file not found '" + configFile + "' on component '" + componentType + "'")
	{
	}
	
	public SEConfigFileNotFoundException(string configFile, Type componentType, Exception innerException) : 
		base("Config file not found '" + configFile + "' on component '" + componentType + "'", innerException)
	{
	}
}

public class SEMissingConstructorException : SEAppInitException
{
	public SEMissingConstructorException(Type componentType) : 
		base("Missing non parametric constructor on component '" + componentType + "'")
	{
	}
	
	public SEMissingConstructorException(Type componentType, Exception innerException) : 
		base("Missing non parametric constructor on component '" + componentType + "'", innerException)
	{
	}
}

public class SEParsingConfigFileException : SEAppInitException
{
	public SEParsingConfigFileException(string configFile, Type componentType) : 
		base("Can't parse config file '" + configFile + "' on component '" + componentType + "'")
	{
	}
	
	public SEParsingConfigFileException(string configFile, Type componentType, Exception innerException) : 
		base("Can't parse config file '" + configFile + "' on component '" + componentType + "'", innerException)
	{
	}
}

public class SEAppComponent
{
	public SEAppComponent()
	{
	}
}

public class SEApplication
{
	/// <summary>
	/// Keyed exactly by typeof(T), so a component registered as a subclass is not found when asked
	/// for by its base type.
	/// </summary>
	static Dictionary<Type, SEAppComponent> appComponents = new Dictionary<Type, SEAppComponent>();
	
	// The components the framework's own scripts ask for (SETouchable, SELocalizedText, SETextLocalization).
	static SEApplication()
	{
		AddAppComponent<SETouchFocus>();
		AddAppComponent<SETextLocalization>();
		AddAppComponent<SELocale>();
	}
	
	public SEApplication()
	{
	}
	
	public static T AddAppComponent<T>() where T : SEAppComponent
	{
		T newAppComponents = null;
		try
		{
			// A missing parameterless constructor becomes SEMissingConstructorException. An
			// exception thrown by the component's own constructor arrives wrapped by Activator and
			// is not converted.
			newAppComponents = Activator.CreateInstance<T>();
			// Registering the same type twice makes Dictionary.Add throw ArgumentException, which
			// propagates unchanged; the instance created just before is discarded.
			appComponents.Add(typeof(T), newAppComponents); 
		} catch(MissingMethodException exception)
		{
			throw new SEMissingConstructorException(typeof(T), exception);
		}
		
		return newAppComponents;
	}
	
	public static bool RemoveAppComponent<T>()
	{
		// Returns false when nothing was registered for T.
		return appComponents.Remove(typeof(T));
	}
	
	public static T GetAppComponent<T>() where T : SEAppComponent
	{
		try
		{
			SEAppComponent appComponent = appComponents[typeof(T)];
			// The cast cannot fail because the entry was stored under typeof(T); a missing entry
			// yields null rather than an exception.
			return appComponent as T;
		} 
		catch(KeyNotFoundException)
		{
			return null;
		}
	}
	
	public static bool ContainsAppComponent<T>()
	{
		return appComponents.ContainsKey(typeof(T));
	}
}
