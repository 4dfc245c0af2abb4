/*
 * Supplies the app-store service: Initialize creates a GooglePlayTool and registers it under
 * IAppStoreTool in G.Services.
 */
using UnityEngine;


using Pi;

[IndexService(typeof(IAppStoreTool), "AppStoreTool", "AppStoreTool")]
public class AppStoreModule : PiModule
{

	public AppStoreModule()
	{            
	}

    public override void Initialize()
	{
        IAppStoreTool service = new GooglePlayTool();
		G.Services.AddService(typeof(IAppStoreTool), service);
    }
}
