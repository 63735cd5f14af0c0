/*
 * Creates objects by reflection, from a type name or a Type, using either a parameterless
 * constructor or a constructor that takes a business context. Name lookups throw when the type
 * cannot be found, while GetObjectSafe returns null on any failure.
 */
using System;
using System.Data.Common;
using System.Data.SqlClient;
using System.Xml.Serialization;
using MELDADEX.APP.Common;
using MELDADEX.APP.Core;
using MELDADEX.APP.DB;

namespace MELDADEX.APP.BO
{
public static class ObjectFactory
{   
	public static object GetObject(String type)
	{
	    return Activator.CreateInstance(System.Type.GetType(type, true));
	}
    public static boBase GetObject(String type, IBusinessContext ctx)
    {
        return GetObject(System.Type.GetType(type, true), ctx);
    }
    public static boBase GetObject(Type type, IBusinessContext ctx)
    {
        // A null context is refused before reflection runs. A type that is not a boBase yields
        // null through the as cast rather than an exception.
        if(ctx == null) throw new System.ArgumentException("context");
        
        return Activator.CreateInstance(type, new object[]{ ctx }) as boBase;
    }
    public static T GetObject<T>(IBusinessContext ctx) where T:boBase
    {
        if(ctx == null) throw new System.ArgumentException("context");
        
        return Activator.CreateInstance(typeof(T), new object[]{ ctx }) as T;
    }
	public static System.Object GetObjectSafe(String type)
    {
    	try
    	{
    	    return Activator.CreateInstance(System.Type.GetType(type, true));
    	}
    	catch
    	{
    	    return null;
    	}
    }
}
}
