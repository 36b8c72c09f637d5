// Stands in for Soomla Profile (namespace Soomla.Profile): ProfileEvents, Provider,
// SocialActionType, UserProfile and SoomlaProfile. No social network is reached and nobody is
// signed in. src only initializes the profile (SoomlaProfile.Initialize, which raises
// OnSoomlaProfileInitialized) and subscribes the events; nothing here raises the login, logout or
// social-action events, as no sign-in or social action is ever made through this stand-in.

using System;
using UnityEngine;

namespace Soomla.Profile
{
	/// <summary>
	/// The profile's events as public static delegates; the component's presence in the scene is
	/// what makes the game use the profile.
	/// </summary>
	public class ProfileEvents : MonoBehaviour
	{
		public static Action OnSoomlaProfileInitialized = delegate { };
		public static Action<UserProfile, bool, string> OnLoginFinished = delegate { };
		public static Action<Provider, bool, string> OnLoginCancelled = delegate { };
		public static Action<Provider, string, bool, string> OnLoginFailed = delegate { };
		public static Action<Provider> OnLogoutFinished = delegate { };
		public static Action<Provider, string> OnLogoutFailed = delegate { };
		public static Action<Provider, SocialActionType, string> OnSocialActionStarted = delegate { };
		public static Action<Provider, SocialActionType, string> OnSocialActionFinished = delegate { };
		public static Action<Provider, SocialActionType, string, string> OnSocialActionFailed = delegate { };
		public static Action<Provider, SocialActionType, string> OnSocialActionCancelled = delegate { };
	}

	public sealed class Provider
	{
		public static readonly Provider FACEBOOK = new Provider("facebook");

		private readonly string m_Name;

		private Provider(string name)
		{
			m_Name = name;
		}

		public override string ToString()
		{
			return m_Name;
		}
	}

	public enum SocialActionType
	{
		UPDATE_STATUS,
		UPDATE_STORY,
		UPLOAD_IMAGE,
		GET_CONTACTS,
		GET_FEED
	}

	public class UserProfile
	{
		public Provider Provider;
	}

	public class SoomlaProfile
	{
		public static void Initialize()
		{
			Debug.Log("Soomla Profile: initialized; no social provider is available, nobody is signed in.");
			ProfileEvents.OnSoomlaProfileInitialized?.Invoke();
		}
	}
}
