/*
 * Holds program-wide state in static fields: descriptive text read from the executing assembly and
 * the environment, contact and download strings, run-window references and flags. Constructing a
 * Global resets the flags and strings, then calls GetAssemblyAttributes to fill the descriptive
 * fields. Static helpers test whether text parses as a number, squeeze delimiters out of input,
 * and write to runTextOut, which must be assigned before Prn or PLn is called.
 */
using System;
using System.Windows;
using System.Reflection;
using System.Windows.Forms;

namespace MyNamespace 
{
	/// <summary>
	/// Contains everything global to the Project
	/// </summary>
	public class Global
	{
		static public string system;
		static public string title;
		static public string description;
		static public string configuration;
		static public string company;
		static public string product;
		static public string copyright;
		static public string trademark;
		static public string name1;
		static public string name2;
		static public string version;
		static public string author;
		static public string address;

		static public string command;
		static public int helpUp;
		static public string myURL;
		static public string programURL;
		static public RunForm objRunForm;
		static public string pName;
		static public bool parmsDone;
		static public bool runFormUp;
		static public RichTextBox runTextIn;
		static public RichTextBox runTextOut;

		/// <summary>
		/// The fields are static, so each new Global resets them for the whole program.
		/// </summary>
		public Global()
		{
			command = "";
			helpUp = 0;
			myURL = "user@calc.example  http://www.calc.example/";
			programURL = "http://www.calc.example/download.html";
			runFormUp = false;
			GetAssemblyAttributes();
		}

		/// <summary>
		/// Any exception from Int32.Parse (null, bad format or overflow, such as "3000000000")
		/// gives false.
		/// </summary>
		static public bool IsInt32(string sInt32)
		{
			try
			{
				Int32.Parse(sInt32);
				return true;
			}
			catch
			{
				return false;
			}
		}

		static public bool IsDouble(string sDouble)
		{
			try
			{
				double.Parse(sDouble);
				return true;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Commas and double quotes become spaces, the ends are trimmed, and each run of spaces
		/// shrinks to one. For example, "1,, 2" becomes "1   2" and then "1 2". Any exception, such
		/// as one from null input, returns "".
		/// </summary>
		static public string DeleteExtraDelimiters(string st)
		{
			string s;
			int	i;

			try
			{
				s = st;
				s = s.Replace(',',' ');
				s = s.Replace('"',' ');
				s = s.Trim(new Char []{' '});
				for (i = 1; i < (s.Length-2); i++)
				{
					if (s[i] == ' ' && s[i+1] == ' ')
					{
						s = s.Substring(0,i) + s.Substring(i+1);
						// Stepping back re-checks the same position after the removal, so a run of
						// three spaces is reduced fully.
						i --;
					}
				}
				return s;
			}
			catch
			{
				return "";
			}
		}

		static public void GetAssemblyAttributes()
		{
			string sysUser = Environment.GetEnvironmentVariable("SYSTEM");

			// SYSTEM, when set, becomes its own line above the computer and user names.
			if(sysUser == null) sysUser = "";
			else sysUser = sysUser + System.Environment.NewLine;

			string compName = Environment.GetEnvironmentVariable("COMPUTERNAME");
			string userName = Environment.GetEnvironmentVariable("USERNAME");

			system = sysUser + compName + " by " + userName;

			if(system == null || system == "")
			{
				system= "<Computer system name not set>";
			}

			Assembly mAssembly = Assembly.GetExecutingAssembly();
			// Each attribute is tested against every type, and a missing attribute leaves its
			// field unchanged.
			foreach(object attribute in mAssembly.GetCustomAttributes(false))
			{
				AssemblyTitleAttribute titleAttribute = attribute as AssemblyTitleAttribute;
				if(titleAttribute != null)
				{
					title = titleAttribute.Title;
				}

				AssemblyDescriptionAttribute descriptionAttribute = attribute as AssemblyDescriptionAttribute;
				if(descriptionAttribute != null)
				{
					description = descriptionAttribute.Description;
				}
			
				AssemblyConfigurationAttribute configurationAttribute = attribute as AssemblyConfigurationAttribute;
				if(configurationAttribute != null)
				{
					configuration = configurationAttribute.Configuration;
				}

				AssemblyCompanyAttribute companyAttribute = attribute as AssemblyCompanyAttribute;
				if(companyAttribute != null)
				{
					company = companyAttribute.Company;
				}

				AssemblyProductAttribute productAttribute = attribute as AssemblyProductAttribute;
				if(productAttribute != null)
				{
					product = productAttribute.Product;
				}

				AssemblyCopyrightAttribute copyrightAttribute = attribute as AssemblyCopyrightAttribute;
				if(copyrightAttribute != null)
				{
					copyright = copyrightAttribute.Copyright;
				}

				AssemblyTrademarkAttribute trademarkAttribute = attribute as AssemblyTrademarkAttribute;
				if(trademarkAttribute != null)
				{
					trademark = trademarkAttribute.Trademark;
				}
			} 

			System.Version vId;
			vId = mAssembly.GetName().Version;
			int vMaj = vId.Major;
			int vMin = vId.Minor;
			int vBld = vId.Build;
			int vRev = vId.Revision;
			version = "C# Version " + vId.ToString();
			
			name1 = product;
			name2 = description;

			author = copyright;
			address = trademark;

			string []list;
			// Title must have been set by an AssemblyTitle attribute, and pName takes its first
			// word, so "Calc Program" gives "Calc".
			list = title.Split(new Char[]{' '});
			pName = list[0];
		} // end GetAssemblyAttributes
 
		static public void Prn(string st)
		{
			runTextOut.AppendText(st);
		}

		/// <summary>
		/// Prn adds no line break, and PLn appends "\n".
		/// </summary>
		static public void PLn(string st)
		{
			Prn(st + "\n");
		}

	}
}
