/*
 * Converts objects to and from JSON with DataContractJsonSerializer and re-indents JSON text.
 * Serialize writes into a memory stream and reads it back as a string. Both Deserialize overloads
 * encode the input as UTF-16 bytes and read the object from that stream. FormatJson works on the
 * raw characters and needs no serializer.
 */
using System.IO;
using System.Linq;
using System.Text;
using System.Runtime.Serialization.Json;

public class JsonHelper
{

  private const string INDENT_STRING = "    ";

  #region Serialize

  public static string Serialize<T>(T data)
  {
    return Serialize(data,typeof(T));
  }

  public static string Serialize(object data, System.Type type)
  {
    DataContractJsonSerializer serializer = new DataContractJsonSerializer(type);
    string jsonString;
    MemoryStream stream = new MemoryStream();
    serializer.WriteObject(stream, data);

    // Rewinds to the start of the written JSON; left at the end, ReadToEnd would return an empty
    // string.
    stream.Position = 0;
    StreamReader sr = new StreamReader(stream);
    jsonString = sr.ReadToEnd();
    sr.Close();
    stream.Close();
    return jsonString;
  }

  #endregion

  #region Deserialize

  public static T Deserialize<T>(string str_data, System.Type type)
  {
    T result;

    using (MemoryStream stream = new MemoryStream(Encoding.Unicode.GetBytes(str_data)))
    {
      DataContractJsonSerializer deserializer = new DataContractJsonSerializer(type);
      result = (T)deserializer.ReadObject(stream);
    }

    return result;
  }

  public static T Deserialize<T>(string str_data)
  {
    T result;

    using (MemoryStream stream = new MemoryStream(Encoding.Unicode.GetBytes(str_data)))
    {
      DataContractJsonSerializer deserializer = new DataContractJsonSerializer(typeof(T));
      result = (T)deserializer.ReadObject(stream);
    }

    return result;
  }

  #endregion

  /// <summary>
  /// Outside strings, an opening bracket breaks the line one level deeper, a closing one breaks a
  /// level shallower first, a comma breaks at the current depth and a colon gains a space. Example:
  /// {"a":1} becomes {, then four spaces and "a": 1, then }. Existing whitespace is copied
  /// unchanged. An extra closing bracket drives the depth negative, and Enumerable.Range then
  /// throws.
  /// </summary>
  public static string FormatJson(string str)
  {
    var indent = 0;
    var quoted = false;
    var sb = new StringBuilder();
    for (var i = 0; i < str.Length; i++)
    {
      var ch = str[i];
      switch (ch)
      {
        case '{':
        case '[':
          sb.Append(ch);
          if (!quoted)
          {
            sb.AppendLine();
            Enumerable.Range(0, ++indent).ForEach(item => sb.Append(INDENT_STRING));
          }
          break;
        case '}':
        case ']':
          if (!quoted)
          {
            sb.AppendLine();
            Enumerable.Range(0, --indent).ForEach(item => sb.Append(INDENT_STRING));
          }
          sb.Append(ch);
          break;
        // Counts the backslashes before the quote: one backslash marks it escaped and keeps the
        // string open, while two cancel out and toggle it.
        case '"':
          sb.Append(ch);
          bool escaped = false;
          var index = i;
          while (index > 0 && str[--index] == '\\')
            escaped = !escaped;
          if (!escaped)
            quoted = !quoted;
          break;
        case ',':
          sb.Append(ch);
          if (!quoted)
          {
            sb.AppendLine();
            Enumerable.Range(0, indent).ForEach(item => sb.Append(INDENT_STRING));
          }
          break;
        case ':':
          sb.Append(ch);
          if (!quoted)
            sb.Append(" ");
          break;
        default:
          sb.Append(ch);
          break;
      }
    }
    return sb.ToString();
  }
}
