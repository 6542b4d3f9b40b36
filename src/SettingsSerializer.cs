/*
 * Converts a settings object to and from a text file of "key: value" lines, using reflection over
 * its public instance properties. Serialize walks the object with SerializeItems, flattens nested
 * class properties into dotted keys such as Window.Width, and puts comment lines in front.
 * Deserialize reads the file into a key dictionary with ReadDictionary and throws if any line is
 * malformed. It then walks a fresh instance with DeserializeItems, setting only the properties
 * whose key is present. Both walks follow the same type rules, so a value written by one is read
 * back by the other.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;


namespace Quanotra.Agenda
{
	/// <summary>
	/// Provides an easy and customizable way to serialize a class to a .txt file and deserialize it back.
	/// 
	/// NOTE: Some properties cannot be serialised which results in an exception.
	/// E.g. strings will not properly deserialise if they don't have a set accessor and are not initialized.
	/// 
	/// Use it as follows:
	/// <para>
	/// var data = SettingsSerializer.Deserialize&lt;AppSettings&gt;(txtFilePath);
	/// SettingsSerializer.Serialize(txtFilePath, data);
	/// </para>
	/// 
	/// The list of supported types is int, string, decimal, bool, enum
	/// and every class whose instance is already created by the owner's constructor;
	/// such a class is serialized property by property.
	/// Any other type results in a NotSupportedException.
	/// 
	/// Also there is no deep recursion detection - avoid circular references.
	/// </summary>
	public static class SettingsSerializer
	{

		/// <summary>
		/// Pairs a raw value string with the zero-based index of the file line it came from.
		/// </summary>
		struct DictValue
		{
			private readonly string value;
			private readonly int lineNumber;

			public DictValue(string value, int lineNumber)
			{
				this.value = value;
				this.lineNumber = lineNumber;
			}

			public string Value
			{
				get { return value; }
			}

			public int LineNumber
			{
				get { return lineNumber; }
			}
		}


		/// <summary>
		/// Three header lines go in front of the built lines: a // caller line, a // timestamp and
		/// a blank line. ReadDictionary skips all three, so none becomes a key. The file is written
		/// in Encoding.Default, the encoding Deserialize reads with.
		/// </summary>
		public static void Serialize<T>(string path, T settings)
			where T : class, new()
		{
			var output = new List<string>();
			SerializeItems(settings, output, "");

			output.Insert(0, string.Format("// Generated automatically by {0}", GetCallerId()));
			output.Insert(1, string.Format("// {0}", DateTime.Now));
			output.Insert(2, "");

			System.IO.File.WriteAllLines(path, output.ToArray(), System.Text.Encoding.Default);
		}


		/// <summary>
		/// With no path or no file, the result is a default-constructed T. Any error message
		/// without the (warning) marker aborts with FormatException. Duplicate-key warnings only go
		/// to debug output. Keys absent from the file leave the constructor's defaults, and a value
		/// that fails to parse throws from its converter.
		/// </summary>
		public static T Deserialize<T>(string path)
			where T : class, new()
		{
			if (string.IsNullOrEmpty(path) || !System.IO.File.Exists(path))
			{
				return new T();
			}

			var lines = System.IO.File.ReadAllLines(path, System.Text.Encoding.Default);
			
			var errorMessages = new List<string>();
			var dict = ReadDictionary(lines, error => errorMessages.Add(error));

			if (errorMessages.Count > 0)
			{
				int errorsCount = 0;
				foreach (var error in errorMessages)
				{
					System.Diagnostics.Debug.WriteLine(error);
					if (error.Contains("(warning)"))
					{
						continue;
					}

					errorsCount++;
				}

				if (errorsCount > 0)
				{
					throw new FormatException("Invalid file format - cannot deserialize");
				}
			}

			var settings = new T();
			DeserializeItems(settings, dict, "");
			return settings;
		}


		/// <summary>
		/// Frame 0 is this method and frame 1 is Serialize, so frame 2 is Serialize's caller. The
		/// header names that caller's assembly and version.
		/// </summary>
		static string GetCallerId()
		{
			StackTrace stackTrace = new StackTrace();
			string asmName = stackTrace.GetFrame(2).GetMethod().DeclaringType.Assembly.GetName().Name;
			string asmVersion = stackTrace.GetFrame(2).GetMethod().DeclaringType.Assembly.GetName().Version.ToString();
			return asmName + " " + asmVersion;
		}


		static void DeserializeItems(object settings, Dictionary<string, DictValue> dict, string prefix)
		{
			var properties = settings.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public);
			
			foreach (var propertyInfo in properties)
			{
				string propertyKey = prefix + propertyInfo.Name;

				var type = propertyInfo.PropertyType;

				// This switch must come before the IsClass test, because string is a class and
				// would otherwise be walked as a nested object.
				switch (type.Name)
				{
					case "Int32":
						DeserializeItem(settings, propertyInfo, dict, propertyKey, value => int.Parse(value, NumberStyles.Integer, CultureInfo.InvariantCulture));
						continue;
					case "String":
						DeserializeItem(settings, propertyInfo, dict, propertyKey, value => value);
						continue;
					case "Decimal":
						DeserializeItem(settings, propertyInfo, dict, propertyKey, value => decimal.Parse(value, NumberStyles.Number, CultureInfo.InvariantCulture));
						continue;
					case "Boolean":
						DeserializeItem(settings, propertyInfo, dict, propertyKey, value => bool.Parse(value));
						continue;
				}

				// Nested objects are not created here. The instance made by the owner's
				// constructor is filled in place, with keys prefixed by the property name and a
				// dot.
				if (type.IsClass)
				{
					var propertyObject = propertyInfo.GetValue(settings, null);
					if (propertyObject == null)
					{
						throw new NotSupportedException(string.Format("Property {0}.{1} not initialized by constructor", settings.GetType().Name, propertyKey));
					}
					DeserializeItems(propertyObject, dict, propertyKey + ".");
				}
				else if (type.IsEnum)
				{
					// Enums are stored as integers, so the line "State: 2" sets the member whose
					// value is 2. Enum.ToObject also accepts numbers that no member defines.
					DeserializeItem(settings, propertyInfo, dict, propertyKey, value => Enum.ToObject(type, int.Parse(value, NumberStyles.Integer, CultureInfo.InvariantCulture)));
				}
				else
				{
					throw new NotSupportedException(string.Format("Property {0}.{1} of unsupported type {2}", settings.GetType().Name, propertyKey, type.Name));
				}
			}
		}


		static void SerializeItems(object settings, List<string> output, string prefix)
		{
			var properties = settings.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public);
			
			foreach (var propertyInfo in properties)
			{
				string propertyKey = prefix + propertyInfo.Name;
				var type = propertyInfo.PropertyType;

				switch (type.Name)
				{
					case "Int32":
						SerializeItem(settings, propertyInfo, output, propertyKey, value => ((int)value).ToString(CultureInfo.InvariantCulture));
						continue;
					case "String":
						// A null string is written as an empty value and reads back as an empty
						// string, not null.
						SerializeItem(settings, propertyInfo, output, propertyKey, value => (string)value ?? "");
						continue;
					case "Decimal":
						SerializeItem(settings, propertyInfo, output, propertyKey, value => ((decimal)value).ToString(CultureInfo.InvariantCulture));
						continue;
					case "Boolean":
						SerializeItem(settings, propertyInfo, output, propertyKey, value => ((bool)value).ToString());
						continue;
				}

				if (type.IsClass)
				{
					var propertyObject = propertyInfo.GetValue(settings, null);
					if (propertyObject == null)
					{
						throw new NotSupportedException(string.Format("Property {0}.{1} not initialized by constructor", settings.GetType().Name, propertyKey));
					}

					// A blank line separates a nested group from the key before it, unless the
					// output already ends with one. Another blank line closes the group.
					if (output.Count > 0 && output[output.Count - 1].Length > 0)
					{
						output.Add("");
					}
					SerializeItems(propertyObject, output, propertyKey + ".");
					output.Add("");
				}
				else if (type.IsEnum)
				{
					SerializeItem(settings, propertyInfo, output, propertyKey, value => ((Enum)value).ToString("d"));
				}
				else
				{
					throw new NotSupportedException(string.Format("Property {0}.{1} of unsupported type {2}", settings.GetType().Name, propertyKey, type.Name));
				}
			}
		}


		static void DeserializeItem(object settings, PropertyInfo propertyInfo, Dictionary<string, DictValue> dict, string key, Func<string, object> converter)
		{
			DictValue dictItem;
            if (dict.TryGetValue(key, out dictItem))
			{
				//convert from string in file to correct type and set value
				propertyInfo.SetValue(settings, converter(dictItem.Value), null);
			}
		}


		static void SerializeItem(object settings, PropertyInfo propertyInfo, List<string> output, string key, Func<object, string> converter)
		{
			var propertyValue = propertyInfo.GetValue(settings, null);

			//convert the item to string
			var str = converter(propertyValue);
			
			if (str != null)
			{
				output.Add(key + ": " + str);
			}
		}


		static Dictionary<string, DictValue> ReadDictionary(IEnumerable<string> lines, Action<string> errorHandler)
		{
			var dict = new Dictionary<string, DictValue>();

			int lineNumber = 0;
			foreach (var rawLine in lines)
			{
				// Only leading blanks are trimmed, so an indented // line still counts as a
				// comment.
				string line = rawLine.TrimStart(' ', '\t');

				if (line.Length > 0 && !line.StartsWith("//"))
				{

					// Splits at the first colon, so values may contain colons: "Folder: C:\Data"
					// gives the key Folder and the value C:\Data.
					int colonPos = line.IndexOf(':');
					if (colonPos < 0)
					{
						// lineNumber counts every line from 0, comments and blank lines included,
						// so messages show zero-based line indexes.
						errorHandler(string.Format("{0}: invalid format, expecting 'key : value' pair", lineNumber));
					}
					else
					{
						string key = line.Substring(0, colonPos).TrimEnd(' ', '\t');
						string value = line.Substring(colonPos + 1).Trim(' ', '\t');

						if (dict.ContainsKey(key))
						{
							// Deserialize lets duplicates through because of the (warning) text,
							// and the first occurrence is the one kept.
							errorHandler(string.Format("{0}: duplicate key '{1}', value ignored (warning)", lineNumber, key));
						}
						else
						{
							dict[key] = new DictValue(value, lineNumber);
						}
					}
				}

				lineNumber++;
			}


			return dict;
		}
	}
}
