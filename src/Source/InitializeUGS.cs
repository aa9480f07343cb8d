/*
 * Initializes Unity Gaming Services once at Start with the environment name set in the inspector,
 * defaulting to production, and only logs any failure.
 */
using Unity.Services.Core;
using Unity.Services.Core.Environments;
using UnityEngine;

public class InitializeUGS : MonoBehaviour
{
    public string environment = "production";

    async void Start()
    {
        try
        {
            var options = new InitializationOptions().SetEnvironmentName(environment);
            await UnityServices.InitializeAsync(options);
        }
        catch (System.Exception exception)
        {
            Debug.Log("InitializeUGS] ERROR: " + exception);
        }
    }
}
