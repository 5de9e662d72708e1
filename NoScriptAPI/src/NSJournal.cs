/*
 * Collects a script run's log entries and named measures, merges journals from sub-scripts, and
 * renders everything as one HTML page. Log entries keep their insertion order and creation time.
 * Measures are keyed by name, so setting one again replaces it. Title, LastRunDate and Duration
 * are set by the runtime context and appear in the page header.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Resources;
using System.Linq;

namespace NoScriptAPI
{
	/// <summary>
	/// Allow metrology definition and journal log writing
	/// Simple measure striung make create more easily scripts which produce statistics
	/// </summary>
	class NSJournalMeasure
	{
		public string MeasureValue = "";
		public string MeasureUnit = "";
		public string MeasureName = "";

		public NSJournalMeasure(string p_Name, string p_MeasureValue, string p_MeasureUnit)
		{
			MeasureName = p_Name;
			MeasureUnit = p_MeasureUnit;
			MeasureValue = p_MeasureValue;
		}
	}


	class NSJournalLog
	{
		public string LogMessage = "";
		public string LogType = "Log";
		/// <summary>
		/// Defaults to the moment of construction; Clone copies it over, so a copied entry keeps
		/// its original time.
		/// </summary>
		public System.DateTime LogTime = DateTime.Now;
		public string AdditionalInfo = "";

		public NSJournalLog(string p_LogType, string p_Message, string p_Additionnal)
		{
			LogMessage = p_Message;
			LogType = p_LogType;
			AdditionalInfo = p_Additionnal;
		}

		public NSJournalLog Clone()
		{
			return new NSJournalLog(LogType, LogMessage, AdditionalInfo)
			{
				LogTime = LogTime
			};
		}
	}

	/// <summary>
	/// Journal contains logs and metrology. 
	/// Journals from all scripts are concatenated in user provided file output (default = log.html on working directory)
	/// </summary>
	public class NSJournal
	{
		private Dictionary<string, NSJournalMeasure> m_Measures = new Dictionary<string, NSJournalMeasure>();
		private List<NSJournalLog> m_Logs = new List<NSJournalLog>();

		internal string Title;
		internal System.DateTime LastRunDate = DateTime.Now;
		internal double Duration;


		/// <summary>
		/// Measures from p_Journal overwrite same-named ones here. Its logs are cloned and appended
		/// after the existing ones, keeping their original times, and p_Journal itself is not
		/// changed.
		/// </summary>
		public void Append(NSJournal p_Journal)
		{
			foreach (NSJournalMeasure _Measure in p_Journal.m_Measures.Values)
			{
				SetMeasure(_Measure.MeasureName, _Measure.MeasureValue, _Measure.MeasureUnit);
			}
			foreach (NSJournalLog _Log in p_Journal.m_Logs)
			{
				m_Logs.Add(_Log.Clone());
			}
		}

		public void Log(string p_LogType, string p_LogMessage)
		{
			m_Logs.Add(new NSJournalLog(p_LogType, p_LogMessage, ""));
		}
		public void Log(string p_LogType, string p_LogMessage, string p_AdditionnalInfo)
		{
			m_Logs.Add(new NSJournalLog(p_LogType, p_LogMessage, p_AdditionnalInfo));
		}

		/// <summary>
		/// The enum member's name becomes the type string, which ToHTML matches against
		/// "Exception", "Error", "Warning" and "Info" for colouring; any other type gets the grey
		/// "log" class.
		/// </summary>
		public void Log(NSJournalLogType p_LogType, string p_LogMessage)
		{
			m_Logs.Add(new NSJournalLog(p_LogType.ToString(), p_LogMessage, ""));
		}
		public void Log(NSJournalLogType p_LogType, string p_LogMessage, string p_AdditionnalInfo)
		{
			m_Logs.Add(new NSJournalLog(p_LogType.ToString(), p_LogMessage, p_AdditionnalInfo));
		}


		public void SetMeasure(string p_Name, string p_MeasureValue, string p_MeasureUnit)
		{
			NSJournalMeasure _Measure = new NSJournalMeasure(p_Name, p_MeasureValue, p_MeasureUnit);
			// Indexer assignment adds or replaces, so a repeated name keeps only the latest value
			// and unit.
			m_Measures[p_Name] = _Measure;
		}

		/// <summary>
		/// Builds the whole page in memory and writes it only at the end; returns false when the
		/// file can't be created or written, otherwise true.
		/// </summary>
		public bool ToHTML(string p_Path)
		{
			bool bRes = true;
			string html = "";

			html += "<html><head><style>";
			html += ".logex {color:red;} .loge {color:red;} .logw {color:orange;} .logi {color:green;} .log {color:grey;}";
			html += ".logextrow_h {display:none;} .logextrow_v {display:table-row;}";
			html += "</style>\n";
			html += "<script> function ToggleExt(p_Id) {var cls=document.getElementById(p_Id).getAttribute('class');";
			html += " if(cls=='logextrow_h') cls='logextrow_v';else cls='logextrow_h';document.getElementById(p_Id).setAttribute('class',cls);}";
			html += "</script>\n";
			html += "<title>"+Title+"</title></head><body>";
			html += "<h1>" + Title + "</h1>";
			html += "<table>";
			html += "<tr><td><b>Last run:</b></td><td>"+LastRunDate.ToString("s")+"</td></tr>";
			// Invariant "F3" gives three decimals with a dot, e.g. 1.23456 seconds becomes
			// "1.235s".
			html += "<tr><td><b>Duration:</b></td><td>" + Duration.ToString("F3", System.Globalization.CultureInfo.InvariantCulture) + "s</td></tr>";
			html += "</table>\n";
			
			// Numbers the hidden detail rows. It advances only for entries that have additional
			// info, so ids run ext0, ext1 and so on without gaps, and each link toggles its own
			// row.
			int nExtSectionId = 0;


			if (m_Logs.Count > 0)
			{
				html += "<h2>Logs</h2>";
				html += "<table>";
				foreach (NSJournalLog _Log in m_Logs)
				{
					html += "<tr><td class='ltime'>" + _Log.LogTime.ToString("s") + "</td>";
					html += "<td class='";
					switch (_Log.LogType)
					{
						case "Exception": html += "logex";break;
						case "Error": html += "loge"; break;
						case "Warning": html += "logw"; break;
						case "Info": html += "logi"; break;
						default: html += "log"; break;
					}
					if (_Log.AdditionalInfo != "")
					{
						// An entry with additional info becomes a link whose onclick switches the
						// matching hidden row between logextrow_h and logextrow_v.
						html += "'><a href='#' onclick='ToggleExt(\"ext"+nExtSectionId.ToString()+"\")'>" + _Log.LogMessage + "</a></td>";
					}
					else
					{
						html += "'>" + _Log.LogMessage + "</td>";
					}
					html += "</tr>";
					if (_Log.AdditionalInfo != "")
					{
						html += "<tr id='ext" + nExtSectionId.ToString() + "' class='logextrow_h'>"
							+ "<td></td><td><textarea rows=7 cols=120>"
								+ _Log.AdditionalInfo + "</textarea></td></tr>\n";
						nExtSectionId++;
					}
				}
				html += "</table>";

			}

			if (m_Measures.Count > 0)
			{
				html += "<h2>Measures</h2>";
				html += "<table>";
				foreach (NSJournalMeasure _measure in m_Measures.Values)
				{
					html += "<tr><td class='mname'>" + _measure.MeasureName + "</td>";
					// Value and unit are joined without a space, e.g. "12" and "ms" give "12ms".
					html += "<td class='mval'>" + _measure.MeasureValue + _measure.MeasureUnit + "</td></tr>";
				}
				html += "</table>";
			}

			html += "</title><body>";
			html += "</body></html>";


			try
			{
				// FileMode.Create overwrites an existing file; the writer is closed even if Write
				// throws.
				using (StreamWriter sw = new StreamWriter(new FileStream(p_Path, FileMode.Create), Encoding.UTF8))
				{
					sw.Write(html);
				}
			}
			catch (Exception)
			{
				bRes = false;
			}

			return bRes;
		}
	}
}
