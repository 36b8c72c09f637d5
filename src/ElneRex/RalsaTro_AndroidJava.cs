/*
 * Bridges to Android through Unity's JNI wrappers. It loads Java classes through the main thread's
 * class loader, wraps calls whose Java result may be null, writes to the Android log, and shows
 * native alert dialogs and share sheets. Requests are placed in lock-guarded static queues, and a
 * runnable is posted to the activity's UI thread that dequeues one entry per run, so every enqueue
 * must be paired with exactly one posted runnable. Alert button presses come back to Unity through
 * UnitySendMessage carrying a code of 0 or 1.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using I2.Loc;

namespace ElneRex {
	public class RalsaTro_AndroidJava {
		/// <summary>
		/// Base for the Java listener proxies; each instance holds the code it will report as text.
		/// </summary>
		private class NativeAlertCallback : AndroidJavaProxy
		{
			private readonly string data;
			
			protected NativeAlertCallback(string javaInterface, int code)
					: base(javaInterface)
			{
				// Formats the code as text, so 1 becomes "1", because UnitySendMessage carries a
				// string.
				data = string.Format("{0}", code);
			}
			
			protected void call()
			{
				// Resolves the UnityPlayer class on each call rather than caching it.
				AndroidJavaClass player = GetUnityPlayerClass();
				// Results go to a GameObject named "RalsaTro" and its onNativeAlertCallback method;
				// renaming either silently drops alert results.
				player.CallStatic("UnitySendMessage", "RalsaTro", "onNativeAlertCallback", data);
			}
		}
		
		/// <summary>
		/// Click listener; Unity receives the code fixed at construction, whatever button index
		/// Java passes.
		/// </summary>
		private class NativeAlertClickCallback : NativeAlertCallback
		{
			public NativeAlertClickCallback(int code)
					: base("android.content.DialogInterface$OnClickListener", code)
			{
			}
			
			/// <summary>
			/// AndroidJavaProxy dispatches Java calls by method name, so this name and its
			/// parameters must match the Java interface method.
			/// </summary>
			void onClick(AndroidJavaObject dialog, int which)
			{
				call();
			}
		}
		
		private class NativeAlertCancelCallback : NativeAlertCallback
		{
			public NativeAlertCancelCallback(int code)
					: base("android.content.DialogInterface$OnCancelListener", code)
			{
			}
			
			/// <summary>
			/// Reports the same fixed code as the click path when Java cancels the dialog.
			/// </summary>
			void onCancel(AndroidJavaObject dialog)
			{
				call();
			}
		}
		
		/// <summary>
		/// Class loader of the main looper's thread, used by NewAndroidJavaClass so that lookups
		/// see the app's classes whichever thread calls them.
		/// </summary>
		private static AndroidJavaObject gClassLoader = getMainClassLoader();
		private static AndroidJavaClass gClassClass = new AndroidJavaClass("java.lang.Class");
		private static AndroidJavaClass gLogClass = new AndroidJavaClass("android.util.Log");

		/// <summary>
		/// Pending requests, one per posted UI-thread runnable; locked because Unity's thread
		/// enqueues while the UI thread dequeues.
		/// </summary>
		private static Queue<string[]> m_NativeAlertQueue = new Queue<string[]>();
		private static Queue<object[]> m_ShareSheetQueue = new Queue<object[]>();
		
		public static AndroidJavaClass NewAndroidJavaClass(string className) {
			// Calls Class.forName(name, true, loader), which also initializes the class, through
			// the main class loader.
			return gClassClass.CallStatic<AndroidJavaClass>("forName", className, true, gClassLoader);
		}
		
		public static AndroidJavaClass GetUnityPlayerClass() {
			return NewAndroidJavaClass("com.unity3d.player.UnityPlayer");
		}

		public static AndroidJavaObject GetCurrentActivity() {
			AndroidJavaClass player = GetUnityPlayerClass();
			// Reads the static currentActivity field of UnityPlayer.
			return player.GetStatic<AndroidJavaObject>("currentActivity");
		}
		
		/// <summary>
		/// Unity reports a Java null return as an exception with a fixed message; that case becomes
		/// a null result and any other exception is rethrown.
		/// </summary>
		public static AndroidJavaObject CallNullableMethod(AndroidJavaObject obj, string methodName, params object[] args) {
			AndroidJavaObject ret = null;
			try {
				ret = obj.Call<AndroidJavaObject>(methodName, args);
			} catch (Exception n) {
				if (!isAndroidJavaObjectNullPtrException(n)) {
					throw;
				}
			}
			return ret;
		}
		
		/// <summary>
		/// Same null handling as CallNullableMethod, for static methods.
		/// </summary>
		public static AndroidJavaObject CallNullableStaticMethod(AndroidJavaObject obj, string methodName, params object[] args) {
			AndroidJavaObject ret = null;
			try {
				ret = obj.CallStatic<AndroidJavaObject>(methodName, args);
			} catch (Exception n) {
				if (!isAndroidJavaObjectNullPtrException(n)) {
					throw;
				}
			}
			return ret;
		}
		
		public static void TimestampLog(string tag, string message) {
			// Logs at info level through android.util.Log.i and discards its int result.
			gLogClass.CallStatic<int>("i", tag, message);
		}
		
		public static void ShowNativeAlert(string title, string message, string cancelButton, string otherButton) {
			AndroidJavaObject activity = GetCurrentActivity();
			
			// Index order is read back by showNativeAlertOnUiThread: title, message, cancel text,
			// other text.
			string[] data = new string[] { title, message, cancelButton, otherButton };
			lock (m_NativeAlertQueue) {
				m_NativeAlertQueue.Enqueue(data);
			}
			
			// The dialog is built on the UI thread, so only the data is prepared here.
			activity.Call("runOnUiThread", new AndroidJavaRunnable(showNativeAlertOnUiThread));
		}
		
		public static void ShowShareSheet(string title, string subject, byte[] encodedImage, string url)
		{
			AndroidJavaObject activity = GetCurrentActivity();
			
			// Write out the image to an accessible location.
			bool screenshotWritten = false;
			// The image goes under the app cache in an images folder with a fixed file name, so
			// each share overwrites the previous file.
			AndroidJavaObject cacheDir = activity.Call<AndroidJavaObject>("getCacheDir");
			string imagesDir = Path.Combine(cacheDir.Call<string>("getPath"), "images");
			string imagePath = Path.Combine(imagesDir, "screenshot_image.png");
			// A null image or a failed write leaves screenshotWritten false, and the share carries
			// text only.
			if(encodedImage != null)
			{
				try {
					Directory.CreateDirectory(imagesDir);
					File.WriteAllBytes(imagePath, encodedImage);
					screenshotWritten = true;
				}
				catch(SystemException) {
				}
			}

			// Example: title "Score" with url "u" gives "Score u"; url alone gives "u"; neither
			// gives null and no text extra.
			string text = null;
			if(title != null) {
				if(url == null) {
					text = title;
				} else {
					text = title + " " + url;
				}
			} else if(url != null) {
				text = url;
			}
			
			// Read back by index: text, subject, image path or null, then the chooser captions for
			// the generic, image and text cases, localized here before the hop to the UI thread.
			object[] data = new object[]
					{text, subject, screenshotWritten ? imagePath : null,
							new string[] { ScriptLocalization.System.SYS_SHARE_OTHER,
							ScriptLocalization.System.SYS_SHARE_IMAGE,
							ScriptLocalization.System.SYS_SHARE_TEXT }};
			lock(m_ShareSheetQueue) {
				m_ShareSheetQueue.Enqueue(data);
			}

			activity.Call("runOnUiThread", new AndroidJavaRunnable(showShareSheetOnUiThread));
		}
		
		/// <summary>
		/// Walks from the main looper to its thread's context class loader; it runs during static
		/// initialization, so a failure here surfaces as a type initializer exception on first use
		/// of this class.
		/// </summary>
		private static AndroidJavaObject getMainClassLoader()
		{
			AndroidJavaClass looper = new AndroidJavaClass("android.os.Looper");
			AndroidJavaObject mainLooper = looper.CallStatic<AndroidJavaObject>("getMainLooper");
			AndroidJavaObject thread = mainLooper.Call<AndroidJavaObject>("getThread");
			return thread.Call<AndroidJavaObject>("getContextClassLoader");
		}
		
		private static bool isAndroidJavaObjectNullPtrException(Exception e)
		{
			// Matched by exact message text, so the check depends on Unity keeping that wording.
			return e.Message == "JNI: Init'd AndroidJavaObject with null ptr!"; // jni.AndroidJavaObjectNullPtrMessage
		}
		
		private static void showNativeAlertOnUiThread()
		{
			string[] data;
			lock (m_NativeAlertQueue) {
				// Dequeue throws on an empty queue; the entry is always enqueued before the
				// runnable is posted.
				data = m_NativeAlertQueue.Dequeue();
			}
			string title = data[0];
			string message = data[1];
			string cancelButton = data[2];
			string otherButton = data[3];
			
			AndroidJavaObject activity = GetCurrentActivity();

			AndroidJavaObject builder = new AndroidJavaObject("android.app.AlertDialog$Builder", activity);

			// Nothing is visible until show is called at the end; title, message and buttons are
			// set on the created dialog.
			AndroidJavaObject alertDialog = builder.Call<AndroidJavaObject>("create");
			
			alertDialog.Call("setTitle", title);
			alertDialog.Call("setMessage", message);
			
			// With two buttons, cancel text goes on the negative button with code 0 and other text
			// on the positive button with code 1; with one, the cancel text sits on the positive
			// button with code 0, so code 1 always means the other button.
			if(otherButton != null) {
				alertDialog.Call("setButton", -2 /* BUTTON_NEGATIVE */,
						cancelButton,
						new NativeAlertClickCallback(0));
				alertDialog.Call("setButton", -1 /* BUTTON_POSITIVE */,
						otherButton,
						new NativeAlertClickCallback(1));
			} else {
				alertDialog.Call("setButton", -1 /* BUTTON_POSITIVE */,
						cancelButton,
						new NativeAlertClickCallback(0));
			}

			// Don't allow android back key to close, in order to ensure the callback acts after the
			// alert is closed (dismiss listener is only called when a button is clicked).
			alertDialog.Call("setCancelable", false);
			// Cancels also report code 0, the same as the cancel button.
			alertDialog.Call("setOnCancelListener", new NativeAlertCancelCallback(0));
			
			alertDialog.Call("show");
		}
		
		private static void showShareSheetOnUiThread()
		{
			AndroidJavaObject activity = GetCurrentActivity();
			
			object[] data;
			lock(m_ShareSheetQueue) {
				data = m_ShareSheetQueue.Dequeue();
			}
			string text = (string)data[0];
			string subject = (string)data[1];
			string imagePath = (string)data[2];
			string[] captions = (string[])data[3];
			
			string fileProviderAuthority = null;
			// The provider is looked up only when an image was written; with no provider found,
			// the image is left out of the share.
			if(imagePath != null) {
				fileProviderAuthority = getFileProviderAuthority();
			}
			
			// Generic caption by default, replaced below by the image or text caption.
			string intentChooserTitle = captions[0];
			
			// Construct Intent for sending.
			AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
			AndroidJavaObject intent = new AndroidJavaObject("android.content.Intent");
			string ACTION_SEND = intentClass.GetStatic<string>("ACTION_SEND");
			intent.Call<AndroidJavaObject>("setAction", ACTION_SEND);
			
			if(fileProviderAuthority != null) {
				AndroidJavaObject imageFile = new AndroidJavaObject("java.io.File", imagePath);
				// FileProvider turns the cache file into a content URI that the receiving app can
				// read under the read-permission flag added below.
				AndroidJavaClass fileProviderClass = NewAndroidJavaClass("android.support.v4.content.FileProvider");
				AndroidJavaObject uri = fileProviderClass.CallStatic<AndroidJavaObject>("getUriForFile",
						activity, fileProviderAuthority, imageFile);
				AndroidJavaObject contentResolver = activity.Call<AndroidJavaObject>("getContentResolver");
				// The MIME type comes from the content resolver for that URI.
				string urlResolverType = contentResolver.Call<string>("getType", uri);
				string EXTRA_STREAM = intentClass.GetStatic<string>("EXTRA_STREAM");
				int FLAG_GRANT_READ_URI_PERMISSION = intentClass.GetStatic<int>("FLAG_GRANT_READ_URI_PERMISSION");
				
				intent.Call<AndroidJavaObject>("setType", urlResolverType);
				intent.Call<AndroidJavaObject>("putExtra", EXTRA_STREAM, uri);
				intent.Call<AndroidJavaObject>("addFlags", FLAG_GRANT_READ_URI_PERMISSION);
				
				intentChooserTitle = captions[1];
			}
			
			if(text != null) {
				string EXTRA_TEXT = intentClass.GetStatic<string>("EXTRA_TEXT");
				intent.Call<AndroidJavaObject>("putExtra", EXTRA_TEXT, text);
				// The text caption and the plain text type are used only when no image was
				// attached, so image plus text keeps the image title and type.
				if(intentChooserTitle == captions[0]) {
					intentChooserTitle = captions[2];
					intent.Call<AndroidJavaObject>("setType", "text/plain");
				}
			}
			
			if(subject != null) {
				string EXTRA_SUBJECT = intentClass.GetStatic<string>("EXTRA_SUBJECT");
				intent.Call<AndroidJavaObject>("putExtra", EXTRA_SUBJECT, subject);
			}
			
			// createChooser wraps the intent in a picker titled with the chosen caption, which is
			// then started from the activity.
			AndroidJavaObject chooserIntent = intentClass.CallStatic<AndroidJavaObject>("createChooser", intent, intentChooserTitle);
			activity.Call("startActivity", chooserIntent);
		}
		
		/// <summary>
		/// Scans the providers the app declares for the support FileProvider and returns its
		/// authority, or null when none is declared or the package lookup throws.
		/// </summary>
		private static string getFileProviderAuthority()
		{
			string authority = null;
			
			AndroidJavaObject activity = GetCurrentActivity();
			AndroidJavaObject packageManager = activity.Call<AndroidJavaObject>("getPackageManager");
			AndroidJavaObject packageName = activity.Call<AndroidJavaObject>("getPackageName");
			int GET_PROVIDERS = new AndroidJavaClass("android.content.pm.PackageManager").GetStatic<int>("GET_PROVIDERS");
			try {
				AndroidJavaObject packageInfo = packageManager.Call<AndroidJavaObject>("getPackageInfo", packageName, GET_PROVIDERS);
				foreach(AndroidJavaObject providerInfo in packageInfo.Get<AndroidJavaObject[]>("providers")) {
					if(providerInfo.Get<string>("name") == "android.support.v4.content.FileProvider") {
						authority = providerInfo.Get<string>("authority");
						break;
					}
				}
			} catch (AndroidJavaException) {
				// ignore; let the function return null
			}
			
			return authority;
		}
	}
}
