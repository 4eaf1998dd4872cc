using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Collections.ObjectModel;

namespace PELMEDEX.CommandLine
{
    /// <summary>
    /// Extracts arguments from the command line of the executing application.
    /// </summary>
    public class Arguments
    {
        /// <summary>
        /// Enables indexing by parameter name.
        /// </summary>
        /// <param name="parameter">The name of the parameter to retrieve.</param>
        /// <remarks>Identical to calling GetSwitch with a defaultValue of null.</remarks>
        /// <returns>The parameter matching the given name or <see langword="null"/>.</returns>
        public string this[string parameter]
        {
            get
            {

                // Null is default value argument for backwards compatibility
                return GetSwitch(parameter, null);

            }

        }

        /// <summary>
        /// Switches given with no value are stored as "true". A null name makes the dictionary
        /// throw ArgumentNullException.
        /// </summary>
        public string GetSwitch(string parameterName, string defaultValue)
        {

            if (this._Switches.ContainsKey(parameterName))
                return _Switches[parameterName];
            else
                return defaultValue;

        }

        /// <summary>
        /// The collection of all the unnamed arguments passed on the command line.
        /// </summary>
        /// <returns>The collection of unnamed arguments. If all arguments were named this will be empty.</returns>
        /// <remarks>Command line arguments that are not syntactically named are considered unnamed and this property returns them.</remarks>
        public IList<string> UnnamedArguments { get { return this._UnnamedArguments; } }


        public bool ContainsSwitch(string switchName)
        {

            return this._Switches.ContainsKey(switchName);

        }

        /// <summary>
        /// Extracts the arguments from the given command-line arguments using a case-sensitive comparer.
        /// </summary>
        /// <remarks>
        /// This call is equivalent to calling new Arguments(StringComparer.Ordinal, args)
        /// </remarks>
        public Arguments(string[] args) : this(StringComparer.Ordinal, args)
        {
        }

        /// <summary>
        /// Does any value cleaning that's required, particularly removing any extra encasing quotes.
        /// </summary>
        private static string CleanString(string s)
        {

            // Strips at most one leading and one trailing quote of either kind, and they need not
            // match. So "'abc\"" gives abc, and "\"a b\"" gives a b.
            Match matchResult = _Remover.Match(s);
            return matchResult.Groups["value"].Value;

        }

        public ReadOnlyCollection<string> AllSwitchNames
        {
            get
            {
                // Returns a snapshot copy of the names, in dictionary order.
                List<string> keyList = new List<string>(this._Switches.Keys);
                return keyList.AsReadOnly();
            }
        }

        /// <summary>
        /// An instance of <see cref="List{T}"/> to hold unnamed arguments.
        /// </summary>
        private List<string> _UnnamedArguments = new List<string>();
        private readonly string[] _OriginalArguments;

        /// <summary>
        /// Extracts the arguments from the given command-line arguments using the given <see cref="StringComparer"/>.
        /// </summary>
        /// <param name="comparer">The <see cref="StringComparer"/> to use when processing the arguments.</param>
        /// <param name="args">The command-line arguments to process.</param>
        public Arguments(StringComparer comparer, string[] args)
        {

            // The array is kept as given, not copied, and OriginalArguments returns this same
            // instance.
            this._OriginalArguments = args;
            // The collection of named arguments and switches
            this._Switches = new Dictionary<string, string>(comparer);

            // Loop through the entire set of command line arguments
            for (int i = 0; i < args.Length; i++)
            {

                // Next argument string
                string keyToProcess = args[i];

                // '-variable:value' OR '/variable:value' OR '--variable:value'
                Match matchResult1 = _SwitchDefinition.Match(keyToProcess);

                // A leading "-", "--" or "/" makes an argument a switch. So "-5" becomes a switch
                // named 5, and "/usr/bin" becomes a switch named usr/bin.
                if (matchResult1.Success)
                {

                    string switchName = matchResult1.Groups["name"].Value;
                    string switchValue = matchResult1.Groups["value"].Value;

                    // '/variable:value' - where variable has a value, store it
                    if (!string.IsNullOrEmpty(switchValue))
                    {

                        // A repeated switch keeps the last value, so "-a:1 -a:2" stores "2".
                        this._Switches[switchName] = CleanString(switchValue);

                    }
                    // '-variableName <space> value'
                    else if (i < args.Length - 1)
                    {

                        // "-o file" stores o = file and consumes "file". "-o -v" stores o = "true"
                        // and leaves -v for the next pass.
                        string possibleArgument = args[i + 1];

                        // '<space> value' - where the next argument is not a switch
                        if (!_SwitchDefinition.IsMatch(possibleArgument))
                        {

                            this._Switches[switchName] = CleanString(possibleArgument);

                            // We use the next value up because it is holding the value
                            // for this variable!
                            i++;

                        }
                        // '<space> -/variable' - where variable has no value
                        else
                        {

                            this._Switches[switchName] = "true";

                        }
                    }
                    // Assume there is no value for this 'switch'
                    else
                    {

                        this._Switches[switchName] = "true";

                    }
                }
                else
                {
                    // Unnamed arguments keep their order, with outer quotes removed.
                    this._UnnamedArguments.Add(CleanString(keyToProcess));
                }

            } // End of for

        }

        /// <summary>
        /// The <see cref="StringComparer"/> used to compare switch names.
        /// </summary>
        public StringComparer ArgumentStringComparer
        {
            get
            {

                // Null when the constructor was given a null comparer, because the dictionary then
                // falls back to the default equality comparer, which is not a StringComparer.
                return ((this._Switches.Comparer) as StringComparer);

            }
        }

        /// <summary>
        /// The original unprocessed arguments for the application
        /// </summary>
        public string[] OriginalArguments
        {
            get
            {
                return _OriginalArguments;
            }
        }

        /// <summary>
        /// The name runs up to whitespace, '=' or ':'. A value follows '=' or ':', with optional
        /// spaces around it. So "--out = x.txt" gives name out and value x.txt.
        /// </summary>
        private static readonly Regex _SwitchDefinition = new Regex("^(?<switch>-{1,2}|\\/)\\s*(?<name>[^\\s=:]+)\\s*([=:]\\s*(?<value>.+))?");
        /// <summary>
        /// The lazy value group lets the optional trailing quote be taken by the final part of the
        /// pattern instead of the value.
        /// </summary>
        private static readonly Regex _Remover = new Regex("^['\"]?(?<value>.*?)['\"]?$");

        // Used to store all of the switches we find
        private Dictionary<string, string> _Switches;
    }
}
