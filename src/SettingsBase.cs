using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Remoting.Messaging;
using System.Xml;
using System.Xml.Serialization;

/// <summary>
/// Base for settings classes. The file name and the prefs key both come from the runtime type name,
/// so two subclasses with the same name in different namespaces share storage.
/// </summary>
[Serializable]
public class SettingsBase {
        
	/// <summary>
	/// Keeps track of all the unique settings files we have created.
	/// </summary>
	private static Dictionary<Type, SettingsBase> LoadedSettings { get; set; }
	
	public SettingsBase( ) { }
	
	/// <summary>
	/// Gets the path of the settings file.
	/// </summary>
	/// <value>
	/// The path.
	/// </value>
	public string Path {
		get {
			// For example, a subclass named AudioSettings saves to
			// persistentDataPath/AudioSettings.xml.
			return Application.persistentDataPath + "/" + GetType( ).Name + ".xml";
		}	
	}

	/// <summary>
	/// Returns the class name of the current object
	/// </summary>
	public string PrefsKey {
		get {
			return GetType( ).Name;	
		}
	}
	
	/// <summary>
	/// Saves the settings to the disk.
	/// </summary>
	public void Save( ) {
		var info = new FileInfo( Path );
		if( !info.Directory.Exists ){
			info.Directory.Create( );	
		}
		
		// FileMode.Create truncates an existing file, so a shorter document leaves no old trailing
		// bytes.
		using( var stream = new FileStream( info.FullName, FileMode.Create ) ) {
			var xml = new XmlSerializer( GetType( ) );
			var set = new XmlWriterSettings{ Indent = true, Encoding = System.Text.Encoding.UTF8};
			var writer = XmlWriter.Create( stream, set );
			xml.Serialize( writer, this );
		}
	}
	
	/// <summary>
	/// Load settings from disk.
	/// </summary>
	public T Load<T>( T defaults ) where T : SettingsBase, new( ) {
		
		var info = new FileInfo( Path );
		// With no file, the given defaults are registered and returned as they are, and nothing is
		// written to disk.
		if( !info.Exists ){
			AddToLoaded( defaults );
			return defaults;
		}
		
		T returnValue = null;
		using( var stream = new FileStream( info.FullName, FileMode.Open ) ) {
			// This deserializes as T, not as the runtime type of this instance.
			var xml = new XmlSerializer( typeof( T ) );
			returnValue = ( T ) xml.Deserialize( stream );
		}

		// The latest instance per type is registered, so SaveAllSettings saves what was loaded last.
		AddToLoaded( returnValue );
		return returnValue;
	}
	
	public T Load<T>( ) where T: SettingsBase, new( ){
		return Load( new T( ) );
	}
	
	/// <summary>
	/// Serializes the current instance to xml and saves it to player prefs.
	/// </summary>
	public void SaveToPrefs( ){
		SimpleAES aes = new SimpleAES();
		
		// serialize current instance
		var set = new XmlWriterSettings{ Indent = true, Encoding = System.Text.Encoding.UTF8};
		var xml = new XmlSerializer( GetType( ) );
		var mem = new MemoryStream( );
		var writer = XmlWriter.Create( mem, set );
		xml.Serialize( writer, this );
		var result = System.Text.Encoding.UTF8.GetString( mem.ToArray( ) );
		mem.Close( );
		
		// encrypt on background
		var thread = new ThreadedEncryptionHandler( aes.EncryptToString );
		// EncryptionFinished runs on a worker thread, so the PlayerPrefs write is handed to the
		// main thread.
		thread.BeginInvoke( result, EncryptionFinished, null );
	}
	
	/// <summary>
	/// This is called when encryption is done. Saves it to Unity's preferences.
	/// </summary>
	/// <param name="result">
	/// The encrypted string; from BeginInvoke
	/// </param>
	private void EncryptionFinished( IAsyncResult result ) {
		AsyncResult async = ( AsyncResult ) result;
		ThreadedEncryptionHandler state = ( ThreadedEncryptionHandler ) ( async ).AsyncDelegate;
		var returnValue = state.EndInvoke( result );
		ThreadedDataHandler.SavePrefsOnMainThread( PrefsKey, returnValue );
	}
	
	/// <summary>
	/// Loads the settings from player prefs. Notifies user when done.
	/// </summary>
	/// <param name="loadedCallback">
	/// Something that can be invoked when deserialization is finished.
	/// </param>
	public void LoadFromPrefs( Action<SettingsBase, bool> loadedCallback ) {
		if( PlayerPrefs.HasKey( PrefsKey ) ) {
			// The callback travels with its own load, so a second load started before the first
			// finishes answers each caller once.
			var aes = new SimpleAES();
			var thread = new ThreadedEncryptionHandler( aes.DecryptString );
			thread.BeginInvoke( PlayerPrefs.GetString( PrefsKey ), DecryptionFinished, loadedCallback );
		} else {
			// A missing key reports (null, false) at once, on the calling thread.
			loadedCallback( null, false );	
		}
	}
		
	/// <summary>
	/// This is called when the decryption is done. Deserializes xml and notifies user.
	/// </summary>
	/// <param name="result">
	/// The decrypted string; from BeginInvoke
	/// </param>
	private void DecryptionFinished( IAsyncResult result ) {
		try {
			AsyncResult async = ( AsyncResult ) result;
			ThreadedEncryptionHandler state = ( ThreadedEncryptionHandler ) ( async ).AsyncDelegate;
			var returnValue = state.EndInvoke( result );
			
			var xml = new XmlSerializer( GetType( ) );
			var mem = new MemoryStream( System.Text.Encoding.UTF8.GetBytes(returnValue) );
			var deserializedObject = ( SettingsBase ) xml.Deserialize( mem );
			
			ThreadedDataHandler.SendSettingsCallbackFromMainThread( deserializedObject, ( Action<SettingsBase, bool> ) result.AsyncState );
		} catch( Exception ) {
			// Any decrypt or XML failure reports (null, false) through the main-thread handler too.
			ThreadedDataHandler.SendSettingsCallbackFromMainThread( null, ( Action<SettingsBase, bool> ) result.AsyncState );
		}
	}
	

	/// <summary>
	/// Clears the settings from disk.
	/// </summary>
	public void Clear( ) {
		var info = new FileInfo( Path );
		if( info.Exists ){
			info.Delete( );	
		}
	}
	
	public static void AddToLoaded( SettingsBase settings ) {
		if( LoadedSettings == null ) {
			LoadedSettings = new Dictionary<Type, SettingsBase>( );	
		}
		
		// A later instance of an already registered type replaces it.
		if( LoadedSettings.ContainsKey( settings.GetType( ) ) ) {
			LoadedSettings.Remove( settings.GetType( ) );
		}
		
		LoadedSettings.Add( settings.GetType( ), settings );
	}
	
	/// <summary>
	/// Saves all settings that have been loaded from disk; does nothing if there is no settings dictionary yet.
	/// </summary>
	public static void SaveAllSettings( ) {
		if( LoadedSettings == null ) {
			return;
		}

		foreach( var setting in LoadedSettings.Values ) {
			setting.Save( );	
		}		
	}
	
	/// <summary>
	/// Clears all settings saved on the device, and clears all loaded settings from memory.
	/// </summary>
	public static void ClearAllSettings( ) {
				
		// This deletes every .xml file in persistentDataPath, not only settings files. Settings
		// kept in PlayerPrefs are untouched.
		var dir = new DirectoryInfo( Application.persistentDataPath + "/" );
		var files = dir.GetFiles( "*.xml" );
		foreach( var xml in files ) {
			xml.Delete( );
		}
		
		if( LoadedSettings != null ) {
			LoadedSettings.Clear( );	
		}
	} 
}
