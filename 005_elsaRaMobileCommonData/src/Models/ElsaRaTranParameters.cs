/*
 * Typed list of transaction parameters built on CollectionBase. Each parameter has a ParameterType
 * and a value that can be read as text, bool, int, long, decimal or date. Callers fill the list
 * through the constructor, Add, AddNew or AddParameters, then read it back by type. There are
 * three kinds of read: the type indexer returns the last entry of a type and throws if there is
 * none. The optional getters fall back to empty, null or false. The mandatory getters throw
 * ArgumentException when the type is missing. The LINQ-based getters use SingleOrDefault, so two
 * entries of one type make them throw InvalidOperationException.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using elsaRa.Mobile.CommonData.Enums;

namespace elsaRa.Mobile.CommonData.Models
{
    /// <summary>
    /// Entries live in CollectionBase's inner List. Nothing here stops two entries from sharing a
    /// ParameterType.
    /// </summary>
    public class ElsaRaTranParameters : CollectionBase
    {
        public ElsaRaTranParameters()
        {

        }
        /// <summary>
        /// Adds the given instances themselves, in enumeration order; unlike AddParameters, no
        /// copies are made. A null sequence throws ArgumentNullException before anything is added.
        /// </summary>
        public ElsaRaTranParameters(IEnumerable<ElsaRaTranParameter> parameters)
        {
            if (parameters == null) throw new ArgumentNullException("parameters");

            foreach(ElsaRaTranParameter parameter in parameters)
            {
                List.Add(parameter);
            }
        }

        /// <summary>
        /// Returns the index the parameter was stored at, which equals the Count before the call.
        /// </summary>
        public int Add(ElsaRaTranParameter parameter)
        {
            return List.Add(parameter);
        }

        /// <summary>
        /// Appends an empty parameter and returns it so the caller can fill in Type and Value in
        /// place. AddParameters builds its copies this way.
        /// </summary>
        public ElsaRaTranParameter AddNew()
        {
            ElsaRaTranParameter parameter = new ElsaRaTranParameter();
            List.Add(parameter);
            return parameter;
        }

        public void Insert(int index, ElsaRaTranParameter parameter)
        {
            List.Insert(index, parameter);
        }

        public void Remove(ElsaRaTranParameter parameter)
        {
            List.Remove(parameter);
        }

        public bool Contains(ElsaRaTranParameter parameter)
        {
            return List.Contains(parameter);
        }

        /// <summary>
        /// True if any entry has the type. Unlike the SingleOrDefault getters, it does not fail on
        /// duplicates.
        /// </summary>
        public bool Contains(ParameterType parameterType)
        {
            return List.OfType<ElsaRaTranParameter>().Any(a => a.Type == parameterType);
        }

        public int IndexOf(ElsaRaTranParameter parameter)
        {
            return List.IndexOf(parameter);
        }

        public void CopyTo(ElsaRaTranParameter[] array, int index)
        {
            List.CopyTo(array, index);
        }

        public ElsaRaTranParameter this[int index]
        {
            get { return (ElsaRaTranParameter)List[index]; }
            set { List[index] = value; }
        }

        public ElsaRaTranParameter this[ParameterType type]
        {
            // Walks the whole list instead of stopping at the first match, so with duplicates the
            // last entry wins. For example, entries X="1" then X="2" give "2" here, while
            // GetMandatoryParameterValue(X) throws. A missing type throws a plain Exception, not
            // ArgumentException.
            get {

                ElsaRaTranParameter temElsaRaTranParameter = new ElsaRaTranParameter();
                bool IsFound = false;

                for (int i = 0; i < List.Count; i++)
                {
                    if (((ElsaRaTranParameter)List[i]).Type == type)
                    {
                        temElsaRaTranParameter = ((ElsaRaTranParameter)List[i]);
                        IsFound = true;
                    }
                }

                if (IsFound)
                {
                    return temElsaRaTranParameter;

                }
                else
                {
                    throw new Exception(string.Format("Invalid Parameter Type ({0})", type), null);
                }
            }
            // Replaces every entry of the type with the same value object. If no entry has the
            // type, nothing is added and the assignment has no effect.
            set
            {

                for (int i = 0; i < List.Count; i++)
                {
                    if (((ElsaRaTranParameter)List[i]).Type == type)
                    {
                        List[i] = value;
                    }
                }
            }
        }

        /// <summary>
        /// Returns string.Empty when the type is missing, whereas GetOptionalParameterStringValue
        /// returns null. A present entry's Value passes through unchanged, even if it is null.
        /// </summary>
        public string GetOptionalParameterValue(ParameterType type)
        {
            // OfType skips null entries, so they never match in any of these getters.
            ElsaRaTranParameter parameter = this.OfType<ElsaRaTranParameter>()
                .SingleOrDefault(a => a.Type == type);

            return parameter == null ? string.Empty : parameter.Value;
        }

        /// <summary>
        /// Throws ArgumentException with "MissingMandatoryParameter" and the enum name when the
        /// type is absent. A present entry with an empty or null Value is returned as is. For a
        /// number with no named member, Enum.GetName yields null, so the message ends after the
        /// prefix.
        /// </summary>
        public string GetMandatoryParameterValue(ParameterType type)
        {
            ElsaRaTranParameter parameter = this.OfType<ElsaRaTranParameter>()
                .SingleOrDefault(a => a.Type == type);

            if(parameter==null)
            {
                 throw new ArgumentException("MissingMandatoryParameter " + Enum.GetName(typeof(ParameterType), type));
            }

            return parameter.Value;
        }
        public bool GetMandatoryBoolParameterValue(ParameterType type)
        {
            ElsaRaTranParameter parameter = this.OfType<ElsaRaTranParameter>()
                .SingleOrDefault(a => a.Type == type);

            if (parameter == null)
            {
                throw new ArgumentException("MissingMandatoryParameter " + Enum.GetName(typeof(ParameterType), type));
            }

            return parameter.BoolValue;
        }
        public int GetMandatoryParameterIntValue(ParameterType type)
        {
            ElsaRaTranParameter parameter = this.OfType<ElsaRaTranParameter>()
                .SingleOrDefault(a => a.Type == type);

            if (parameter == null)
            {
                throw new ArgumentException("MissingMandatoryParameter " + Enum.GetName(typeof(ParameterType), type));
            }

            return parameter.IntValue;
        }
        public decimal GetMandatoryParameterDecimalValue(ParameterType type)
        {
            ElsaRaTranParameter parameter = this.OfType<ElsaRaTranParameter>()
                .SingleOrDefault(a => a.Type == type);

            if (parameter == null)
            {
                throw new ArgumentException("MissingMandatoryParameter " + Enum.GetName(typeof(ParameterType), type));
            }

            return parameter.DecimalValue;
        }
        public DateTime GetMandatoryParameterDateTimeValue(ParameterType type)
        {
            ElsaRaTranParameter parameter = this.OfType<ElsaRaTranParameter>()
                .SingleOrDefault(a => a.Type == type);

            if (parameter == null)
            {
                throw new ArgumentException("MissingMandatoryParameter " + Enum.GetName(typeof(ParameterType), type));
            }

            return parameter.DateValue;
        }

        /// <summary>
        /// Also rejects a value that is null, empty or only whitespace, with a
        /// NoValueMandatoryParameter message. For example, "  " throws, while " a " is returned
        /// untrimmed.
        /// </summary>
        public string GetMandatoryParameterWithMandatoryValue(ParameterType type)
        {
            ElsaRaTranParameter parameter = this.OfType<ElsaRaTranParameter>()
               .SingleOrDefault(a => a.Type == type);

            if (parameter == null)
            {
                throw new ArgumentException("MissingMandatoryParameter " + Enum.GetName(typeof(ParameterType), type));
            }

            string value = parameter.Value;   
            if (String.IsNullOrWhiteSpace(value))
            {
                throw new ArgumentException("NoValueMandatoryParameter " + Enum.GetName(typeof(ParameterType), type));
            }

            return value;
        }
        /// <summary>
        /// Behaves as GetMandatoryParameterValue: only a missing type throws, and a blank value is
        /// returned.
        /// </summary>
        public string GetMandatoryParameterNoValue(ParameterType type)
        {
            ElsaRaTranParameter parameter = this.OfType<ElsaRaTranParameter>()
                .SingleOrDefault(a => a.Type == type);

            if (parameter == null)
            {
                throw new ArgumentException("MissingMandatoryParameter " + Enum.GetName(typeof(ParameterType), type));
            }

            return parameter.Value;
        }
        /// <summary>
        /// Same checks and messages as GetMandatoryParameterWithMandatoryValue.
        /// </summary>
        public string GetMandatoryParameterstring(ParameterType type)
        {
            ElsaRaTranParameter parameter = this.OfType<ElsaRaTranParameter>()
                .SingleOrDefault(a => a.Type == type);

            if (parameter == null)
            {
                throw new ArgumentException("MissingMandatoryParameter " + Enum.GetName(typeof(ParameterType), type));
            }

            var value = parameter.Value;
            if (String.IsNullOrWhiteSpace(value))
            {
                throw new ArgumentException("NoValueMandatoryParameter " + Enum.GetName(typeof(ParameterType), type));
            }

            return value;
        }
        /// <summary>
        /// The lower-case-suffixed getters repeat the missing-type check of the typed mandatory
        /// getters above. The conversion comes from the parameter's typed property.
        /// </summary>
        public bool GetMandatoryParameterbool(ParameterType type)
        {
            ElsaRaTranParameter parameter = this.OfType<ElsaRaTranParameter>()
                .SingleOrDefault(a => a.Type == type);

            if (parameter == null)
            {
                throw new ArgumentException("MissingMandatoryParameter " + Enum.GetName(typeof(ParameterType), type));
            }

            return parameter.BoolValue;
        }
        public DateTime GetMandatoryParameterDateTime(ParameterType type)
        {
            ElsaRaTranParameter parameter = this.OfType<ElsaRaTranParameter>()
                .SingleOrDefault(a => a.Type == type);

            if (parameter == null)
            {
                throw new ArgumentException("MissingMandatoryParameter " + Enum.GetName(typeof(ParameterType), type));
            }

            return parameter.DateValue;
        }
        public int GetMandatoryParameterint(ParameterType type)
        {
            ElsaRaTranParameter parameter = this.OfType<ElsaRaTranParameter>()
                .SingleOrDefault(a => a.Type == type);

            if (parameter == null)
            {
                throw new ArgumentException("MissingMandatoryParameter " + Enum.GetName(typeof(ParameterType), type));
            }

            return parameter.IntValue;
        }
        /// <summary>
        /// The only accessor for LongValue; there is no optional long getter.
        /// </summary>
        public Int64 GetMandatoryParameterlong(ParameterType type)
        {
            ElsaRaTranParameter parameter = this.OfType<ElsaRaTranParameter>()
                .SingleOrDefault(a => a.Type == type);

            if (parameter == null)
            {
                throw new ArgumentException("MissingMandatoryParameter " + Enum.GetName(typeof(ParameterType), type));
            }

            return parameter.LongValue;
        }
        public decimal GetMandatoryParameterdecimal(ParameterType type)
        {
            ElsaRaTranParameter parameter = this.OfType<ElsaRaTranParameter>()
                .SingleOrDefault(a => a.Type == type);

            if (parameter == null)
            {
                throw new ArgumentException("MissingMandatoryParameter " + Enum.GetName(typeof(ParameterType), type));
            }

            return parameter.DecimalValue;
        }
        public string GetOptionalParameterStringValue(ParameterType type)
        {
            ElsaRaTranParameter parameter = this.OfType<ElsaRaTranParameter>()
                .SingleOrDefault(a => a.Type == type);

            return parameter?.Value;
        }
        /// <summary>
        /// Null when the type is missing; otherwise the entry's IntValue.
        /// </summary>
        public int? GetOptionalParameterIntValue(ParameterType type)
        {
            ElsaRaTranParameter parameter = this.OfType<ElsaRaTranParameter>()
                .SingleOrDefault(a => a.Type == type);

            return parameter?.IntValue;
        }

        /// <summary>
        /// A missing type reads as false, the same as a present false value, so the result alone
        /// does not tell the two apart.
        /// </summary>
        public bool GetOptionalParameterBoolValue(ParameterType type)
        {
            ElsaRaTranParameter parameter = this.OfType<ElsaRaTranParameter>()
                .SingleOrDefault(a => a.Type == type);

            return parameter != null && parameter.BoolValue;
        }
        /// <summary>
        /// Appends new parameters that hold only each source's Type and Value, so later changes to
        /// a source object do not reach this collection. The sequence is not null-checked, so
        /// passing null throws NullReferenceException at the foreach.
        /// </summary>
        public void AddParameters(IEnumerable<ElsaRaTranParameter> parameters)
        {
            foreach (var parameter in parameters)
            {
                var str = AddNew();
                str.Type = parameter.Type;
                str.Value = parameter.Value;
            }
        }

    }
}
