using System;
using System.Collections.Generic;
using WebMail;


namespace Calendar_NET
{
	// class for one iCalendar's line
	class iCalLine
	{
		
		
		public string ValueUnescaped
		{
			// Value keeps the text in escaped form; this property converts it on each read and
			// write.
			get { return iCalendar.UnescapeLine(Value); }
			set { Value = iCalendar.EscapeLine(value); }
		}

    // public properties
		public string Name = String.Empty;
		public string Value = String.Empty;
		/// <summary>
		/// Parameter names match case-insensitively and may repeat, e.g. several TYPE entries.
		/// </summary>
		public DublicatedKeyDictionary <string, string> Parameters = new DublicatedKeyDictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
		
    // methods
		public iCalLine()
		{
			
		}
		
		/// <summary>
		/// Returns null when there is no ':' or the line starts with ':'. The header is split on
		/// ';' before the first ':', so a ':' inside a quoted parameter value cuts the header
		/// short.
		/// </summary>
		public static iCalLine Parse(string icalData)
		{
			iCalLine _ICalLine = null;
			int value_delimiter = icalData.IndexOf(':');
			if (value_delimiter > 0)
			{
				_ICalLine = new iCalLine();
				// get name and parameters part
				string header = icalData.Substring(0, value_delimiter);
				// find parameters delimiter
				int param_delimiter = header.IndexOf(';');
				// in case when there are parameters delimiter was found
				if (param_delimiter >= 0)
				{
					// init line name with value which is before parameters
					_ICalLine.Name = header.Substring(0, param_delimiter);
					// Walks each ';'-separated parameter; a piece without '=' is dropped.
					int prev_param_delimiter = param_delimiter + 1;
					while (param_delimiter >= 0)
					{
						param_delimiter = header.IndexOf(';', prev_param_delimiter);
						// when parameters delimiter was not found then parameter length is up to header string's end
						int param_length = ((param_delimiter >= 0) ? param_delimiter : header.Length);
						// get current parameter part string
						string param = header.Substring(prev_param_delimiter, param_length - prev_param_delimiter);
						// parameter name, value delimiter
						int param_value_delimiter = param.IndexOf('=');
						// when name, value delimter was found
						if (param_value_delimiter >= 0)
						{
							// get parameter name and value and add them to vars collection
							_ICalLine.Parameters.Add(param.Substring(0, param_value_delimiter), param.Substring(param_value_delimiter + 1));
						}
						// Once no further ';' is found, param_delimiter is -1, which ends the loop
						// after the last parameter is read.
						prev_param_delimiter = param_delimiter + 1;
					}
				}
				else
				{
					_ICalLine.Name = header;
				}
				// Everything after the first ':' is the value, so further colons, as in a URL,
				// stay in it.
				_ICalLine.Value = iCalendar.UnfoldAndSplit(icalData.Substring(value_delimiter + 1));
			}
		
			return _ICalLine;
		}
		
		// static methods
		public static iCalLine GetICalLineForKey(string key, List<iCalLine> lines)
		{
			
			// Returns the first line with that name, ignoring case, or null.
			return lines.Find(delegate(iCalLine icalLine)
				{
					return String.Compare(icalLine.Name, key, StringComparison.InvariantCultureIgnoreCase) == 0;
				}
			);
		}
		
		public static List<iCalLine> GetICalLinesForKey(string key, List<iCalLine> lines)
		{
			return lines.FindAll(delegate(iCalLine icalLine)
				{
					return String.Compare(icalLine.Name, key, StringComparison.InvariantCultureIgnoreCase) == 0;
				}
			);
		}
		
		// returns iCalLine value
		public static string GetValueForKey(string key, List<iCalLine> lines) 
		{
			iCalLine res = iCalLine.GetICalLineForKey(key, lines);
			if (res != null)
				return res.Value;
			return null;
		}
		
		
		// returns value of ICalLine parameter
		public static string GetICalLineParameterValue(string paramName, iCalLine line)
		{
			if (line != null)
			{
				// Returns the value of the first matching parameter only; later duplicates are
				// ignored.
				foreach (KeyValuePair <string, string> parameter in line.Parameters)
				{
					if (String.Compare(paramName, parameter.Key, StringComparison.InvariantCultureIgnoreCase) == 0)
						return parameter.Value;
				}
			}
			return null;
		}
		
		// search for ICalLine in parsed lines list for name given and parameters given
		public static iCalLine GetICalLineFromArrayByParameters(string key, DublicatedKeyDictionary <string, string> parameters, List<iCalLine> ICalLines)
		{
			foreach (iCalLine ICalLine in ICalLines )
			{
				if (String.Compare(key, ICalLine.Name, StringComparison.InvariantCultureIgnoreCase) == 0)
				{
					// compare only parsed ICalLines with name given
					int matchedParameters = 0;	// matching parameters counter
					// A comma-separated parameter value matches when any of its items equals the
					// searched value. An empty parameters set matches the first line with the
					// name.
					foreach (KeyValuePair<string, string> parameter in parameters)
					{
						foreach (KeyValuePair <string, string> __parameter in ICalLine.Parameters)
						{
							if (String.Compare(parameter.Key, __parameter.Key, StringComparison.InvariantCultureIgnoreCase) == 0)
							{
								// split parameter's value by comma to find some needle parameter
								List <string> __params = new List<string>(__parameter.Value.Split(new char[]{','}));
								if ( __params.FindIndex(delegate(string str) { return String.Compare(parameter.Value, str, StringComparison.InvariantCultureIgnoreCase) == 0; }) >= 0 ) 
								{
									// when parameter is equal to needle parameter's value then increase matched parameters counter
									matchedParameters++;
								}
							}
						}
						
					}
					// if count of matched parameters counter equals to parameters count we searching for then just return this ICalLine
					if (matchedParameters == parameters.Count)
					{
						return ICalLine;
					}
				}
			}
			return null;
		}
		
		// search for ICalLine in parsed lines list for name given and one parameter given
		public static iCalLine GetICalLineFromArrayByParameter(string key, KeyValuePair <string, string> parameter, List<iCalLine> ICalLines)
		{
			foreach (iCalLine ICalLine in ICalLines )
			{
				if (String.Compare(key, ICalLine.Name, StringComparison.InvariantCultureIgnoreCase) == 0)
				{
					// compare only parsed ICalLines with name given
					int matchedParameters = 0;	// matching parameters counter
					foreach (KeyValuePair <string, string> __parameter in ICalLine.Parameters)
					{
						if (String.Compare(parameter.Key, __parameter.Key, StringComparison.InvariantCultureIgnoreCase) == 0)
						{
							// split parameter's value by comma to find some needle parameter
							List <string> __params = new List<string>(__parameter.Value.Split(new char[]{','}));
							if ( __params.FindIndex(delegate(string str) { return String.Compare(parameter.Value, str, StringComparison.InvariantCultureIgnoreCase) == 0; }) >= 0 ) 
							{
								// when parameter is equal to needle parameter's value then increase matched parameters counter
								matchedParameters += __params.Count;
							}
						}
					}
					// if count of matched parameters counter equals to parameters count we searching for then just return this ICalLine
					if (matchedParameters == 1 && ICalLine.Parameters.Count == 1)
					{
						return ICalLine;
					}
				}
			}
			return null;
		}
		
		/// <summary>
		/// Splits on ';' but not on '\;', then unescapes each piece; e.g. "a\;b;c" gives "a;b" and
		/// "c".
		/// </summary>
		public static string[] SplitBySemicolonAndUnescapeEachElement(string value)
		{
			List <string> retVal = new List<string>();
			int curPos = 0;
			int escapedStart = -1;
			int nextPos = value.IndexOf(';', curPos);
			if (nextPos >= 0)
			{
				int length = value.Length;
				// Using <= lets a trailing ';' add an empty last element.
				while (curPos <= length)
				{
					nextPos = value.IndexOf(';', curPos);
					if (nextPos < 0)
					{
						nextPos = length;
					}
					else if (nextPos > 0 && value[nextPos-1] == '\\')
					{
						escapedStart = (escapedStart > -1) ? escapedStart : curPos;
						curPos = nextPos + 1;
						continue;
					}
					retVal.Add(iCalendar.UnescapeLine(value.Substring(((escapedStart > -1) ? escapedStart : curPos), nextPos - ((escapedStart > -1) ? escapedStart : curPos))));
					curPos = nextPos + 1;
					escapedStart = -1;
				}
			}
			else
			{
				// With no ';', the value is returned as it is, without unescaping.
				retVal.Add(value);
			}
			
			return retVal.ToArray();
		}
	}
}
