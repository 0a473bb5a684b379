/*
 * Loads every static D3DFont, DSSound or DSMusic field of a class with GSDK's devices, so a game
 * can list its resources as static fields and load them in one call.
 */
using System;
using System.Reflection;
using Rentanix.GameSDK.Direct3D;
using Rentanix.GameSDK.DirectSound;

namespace Rentanix.GameSDK.GSystem
{
	/// <summary>
	/// クラスの static フィールドに置かれたリソースを読み込みます。
	/// </summary>
	public static class StaticResourceLoader
	{
		private static void ForEachField<T>(Type type, Action<T> load)
		{
			foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
			{
				if (field.GetValue(null) is T) load((T)field.GetValue(null));
			}
		}

		public static void LoadFonts(Type type)
		{
			ForEachField<D3DFont>(type, font => font.Load(GSDK.D3D));
		}

		public static void LoadSounds(Type type)
		{
			ForEachField<DSSound>(type, sound => sound.Load(GSDK.DSound));
		}

		public static void LoadMusic(Type type)
		{
			ForEachField<DSMusic>(type, music => music.Load(GSDK.DSound));
		}
	}
}
