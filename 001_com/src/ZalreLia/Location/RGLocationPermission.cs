/*
 * Runs a location request that may take several native round trips, then reports once to the game
 * whether the location service is enabled and whether permission is granted. The callback and
 * popup texts sit in static fields between steps, so a new request replaces any pending callback.
 * Android asks for permission first and then for the service. iOS asks for the service first, and
 * its native callback then asks for permission.
 */
using System;
using ZalreLia.Utilities;
using UnityEngine.Events;
using UnityEngine.UI;

namespace ZalreLia.Location
{
    public class RGLocationPermission
    {
        /// <summary>
        /// Set by each request and cleared by CallGameCallback; null means no request is waiting
        /// for an answer.
        /// </summary>
        private static Action<bool, bool> callbackToGame;
        /// <summary>
        /// Kept so the iOS service callback can still read the permission popup texts later in the
        /// chain.
        /// </summary>
        private static LocationPopupParams popupParams;
        /// <summary>
        /// Set only on Android when the service prompt is shown, so the resume that follows that
        /// system prompt can finish the request.
        /// </summary>
        private static bool isLocationServiceAsked;

        internal static void OnApplicationPause(bool isPaused)
        {
            // If resume comes before OnLocationServiceNativeCallback, resume delivers the result
            // and the later native callback only logs, because the callback is already cleared.
            if (!isPaused && UnityEngine.Application.platform == UnityEngine.RuntimePlatform.Android)
            {
                if (isLocationServiceAsked)
                {
                    CallGameCallback();
                }
            }
        }
        
        internal static void AskForLocationPermissionAndService(LocationPopupParams popupParams,Action<bool, bool> callback)
        {
            RGLocationPermission.popupParams = popupParams;
            callbackToGame = callback;
            // The editor shows no native prompts, so it answers at once with the current state.
            if (UnityEngine.Application.isEditor)
            {
                CallGameCallback();
                return;
            }
            // Any platform value other than these three requests nothing and leaves the callback
            // pending.
            switch (DeviceInfoManager.GetPlatform())
            {
                case Plateform.Android:
                case Plateform.FireOS:
                    AndroidLocation.RequestLocationPermissionForAndroid(popupParams.permissionDisabledMsg,popupParams.permissionDisabledMsg, permissionTaskCompletedCallback);
                    
                    void permissionTaskCompletedCallback(bool isPermissionGranted)
                    {
                        // With permission granted but the service off, it prompts for the service
                        // and waits. With permission denied, or the service already on, it
                        // finishes now.
                        if (RGLocationManager.IsLocationServiceEnabled() == false && RGLocationManager.IsLocationPermissionGranted())
                        {
                            isLocationServiceAsked = true;
                            AndroidLocation.AskForLocationService();
                        }
                        else
                        {
                            CallGameCallback();
                        }    
                    }
                    break;
                case Plateform.IOS:
                    // The chain continues in OnLocationServiceNativeCallback once the native
                    // service prompt is answered.
                    IOSLocation.AskForLocationService(popupParams.serviceDisabledTitle, popupParams.serviceDisabledMsg,
                        popupParams.okText);
                    break;
            }
        }

        internal static void OnIOSLocationPermissionNativeCallback(string msg)
        {
            if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.IPhonePlayer)
            {
                CallGameCallback();
            }
            else
            {
                ZalreLiaLogs.Log("RGLocationManager.OnIOSLocationPermissionNativeCallback()->>Unknown Platform: " +
                                  UnityEngine.Application.platform);    
            }
        }
        internal static void OnLocationServiceNativeCallback(string msg)
        {
            if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.Android)
            {
                isLocationServiceAsked = false;
                CallGameCallback();
            }
            else if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.IPhonePlayer)
            {
                // If the service is on, the code moves on to the permission prompt, whose answer
                // comes through OnIOSLocationPermissionNativeCallback. If the service is still
                // off, it finishes now.
                if (RGLocationManager.IsLocationServiceEnabled())
                {
                    IOSLocation.AskForLocationPermission(popupParams.permissionDisabledTitle,popupParams.permissionDisabledMsg,popupParams.settingsText,popupParams.cancelText);
                }
                else
                {
                    CallGameCallback();  
                }
                
            }

            else
            {
                ZalreLiaLogs.Log("RGLocationManager.OnLocationServiceNativeCallback()->>Unknown Platform");      
            }
        }

        private static void CallGameCallback()
        {
            // Both flags are read from RGLocationManager at call time, so the result shows the
            // device state whichever path ends the request.
            if (callbackToGame != null)
                callbackToGame.Invoke(RGLocationManager.IsLocationServiceEnabled(), RGLocationManager.IsLocationPermissionGranted());
            else
            {
                ZalreLiaLogs.Log ("RGLocationManager.CallGameCallback()->>Callback is null");
            }
            // Clearing after the call means only the first path to finish a request reaches the
            // game.
            callbackToGame = null;
        }
    }
}
