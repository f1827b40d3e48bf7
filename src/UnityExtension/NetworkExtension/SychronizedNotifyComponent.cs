/*
 * Mirrors marked properties of a component across the legacy Unity network by writing them to, and
 * reading them from, the BitStream passed to OnSerializeNetworkView. Start collects the properties
 * tagged with SynchronizedAttribute, checks their types and builds a getter and a setter for each.
 * OnSerializeNetworkView then writes every value in list order on the sending side and reads them
 * back in the same order on the receiving side. Enums and ints travel as int through IntGetter and
 * IntSetter, and nothing is written or read until Start has run.
 */
using System;
using GameLibrary.Enums;
using UnityEngine;
using System.ComponentModel;
using GameLibrary.Extensions;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityExtension.Components;

namespace UnityExtension.NetworkExtension
{
    /// <summary>
    /// Marker only; Start looks for it on properties to decide which ones are synchronized.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class SynchronizedAttribute : Attribute
    {

    }

    [Obsolete("This class should not be used, its to slow and not tested. It is only inside " +
              "the project because i am not sure if i need the code later in a devriated from" +
              "Delete this code after a while (no references to this class should be there. " +
              "This message is from 14.02.2015")]
    public abstract class SychronizedNotifyComponent : NotifyPropertyComponent
    {
        /// <summary>
        /// Types the write and read branches below handle; any other non-enum property type makes
        /// Start throw.
        /// </summary>
        private List<Type> supportedTypes;
        /// <summary>
        /// Keyed by PropertyInfo, filled once in Start and used on every serialization.
        /// </summary>
        private Dictionary<PropertyInfo, Getter> propertyInfoGetter;
        private Dictionary<PropertyInfo, Setter> propertyInfoSetter;
        /// <summary>
        /// Null until Start, which makes OnSerializeNetworkView return early before setup.
        /// </summary>
        private IEnumerable<PropertyInfo> propertyInfos;

        protected SychronizedNotifyComponent()
        {
            this.supportedTypes = new List<Type>()
            {
                typeof (bool),
                typeof (char),
                typeof (float),
                typeof (int),
                typeof (NetworkPlayer),
                typeof (NetworkViewID),
                typeof (Quaternion),
                typeof (short),
                typeof (Vector3)
            };

            this.propertyInfoGetter = new Dictionary<PropertyInfo, Getter>();

            this.propertyInfoSetter = new Dictionary<PropertyInfo, Setter>();
        }

        public int MyProperty { get; set; }

        public void Start()
        {
            // Only properties declared directly on the concrete type count, so marked properties
            // inherited from an intermediate base class are ignored. The list is built once, so
            // its order stays the same for writing and reading.
            this.propertyInfos = this.GetType().GetProperties().Where(
                x => x.DeclaringType == this.GetType()
                    && (x.GetCustomAttributes(typeof(SynchronizedAttribute), true)).Count() > 0)
                    .ToList();

            // Enums pass this check even though the list does not include them, because they are
            // sent as int. A string property, for example, throws.
            if (propertyInfos.Any(
                x => supportedTypes.Contains(x.PropertyType) == false
                     && x.PropertyType.IsEnum == false))
                throw new ArgumentException("The Synchronized Attributes only work on types that OnSerializeNetworkViewSupports");

            // TypeDescriptor property descriptors do the actual getting and setting; each lambda
            // looks up its descriptor by name when it is called.
            var props = TypeDescriptor.GetProperties(this);

            foreach (var info in this.propertyInfos)
            {
                // Dictionary.Add throws on a key that is already present, so Start must run only
                // once per instance.
                this.propertyInfoGetter.Add(info, () => props[info.Name].GetValue(this));
                this.propertyInfoSetter.Add(info, x => props[info.Name].SetValue(this, x));
            }
        }

        void OnSerializeNetworkView(BitStream stream, NetworkMessageInfo info)
        {
            // Before Start has filled the list, nothing is written or read.
            if (this.propertyInfos == null)
                return;

            // isWriting is true on the side that sends state; the else branch receives it.
            if (stream.isWriting)
            {
                foreach (var propertyInfo in this.propertyInfos)
                {
                    // The getter returns the value boxed, so each branch casts it to the
                    // property's exact type.
                    var originalValue = this.propertyInfoGetter[propertyInfo]();

                    if (propertyInfo.PropertyType.IsEnum)
                    {
                        // The enum is cast to int; the receiving side turns the int back into the
                        // enum with Enum.ToObject.
                        IntGetter(stream, originalValue);
                    }
                    else if (propertyInfo.PropertyType == typeof(bool))
                    {
                        bool serializeBuffer = (bool)originalValue;
                        // Serialize takes the value by ref because the same call fills the
                        // variable in the receiving branch.
                        stream.Serialize(ref serializeBuffer);
                    }
                    else if (propertyInfo.PropertyType == typeof(char))
                    {
                        char serializeBuffer = (char)originalValue;
                        stream.Serialize(ref serializeBuffer);
                    }
                    else if (propertyInfo.PropertyType == typeof(float))
                    {
                        float serializeBuffer = (float)originalValue;
                        stream.Serialize(ref serializeBuffer);
                    }
                    else if (propertyInfo.PropertyType == typeof(int) || propertyInfo.PropertyType == typeof(Enum))
                    {
                        IntGetter(stream, originalValue);
                    }
                    else if (propertyInfo.PropertyType == typeof(NetworkPlayer))
                    {
                        NetworkPlayer serializeBuffer = (NetworkPlayer)originalValue;
                        stream.Serialize(ref serializeBuffer);
                    }
                    else if (propertyInfo.PropertyType == typeof(NetworkViewID))
                    {
                        NetworkViewID serializeBuffer = (NetworkViewID)originalValue;
                        stream.Serialize(ref serializeBuffer);
                    }
                    else if (propertyInfo.PropertyType == typeof(Quaternion))
                    {
                        Quaternion serializeBuffer = (Quaternion)originalValue;
                        stream.Serialize(ref serializeBuffer);
                    }
                    else if (propertyInfo.PropertyType == typeof(short))
                    {
                        short serializeBuffer = (short)originalValue;
                        stream.Serialize(ref serializeBuffer);
                    }
                    else if (propertyInfo.PropertyType == typeof(Vector3))
                    {
                        Vector3 serializeBuffer = (Vector3)originalValue;
                        stream.Serialize(ref serializeBuffer);
                    }
                }
            }
            else
            {
                // Reads must follow the same property order as the writes, because the stream
                // holds bare values with no names or types.
                foreach (var propertyInfo in this.propertyInfos)
                {
                    if (propertyInfo.PropertyType.IsEnum)
                    {
                        // true tells IntSetter to convert the int back to the property's enum
                        // type.
                        IntSetter(stream, propertyInfo, true);
                    }
                    else if (propertyInfo.PropertyType == typeof(bool))
                    {
                        bool serializeBuffer = default(bool);
                        stream.Serialize(ref serializeBuffer);
                        // Each read value is written back through the TypeDescriptor setter, which
                        // goes through the property's own set accessor.
                        this.propertyInfoSetter[propertyInfo](serializeBuffer);
                    }
                    else if (propertyInfo.PropertyType == typeof(char))
                    {
                        char serializeBuffer = default(char);
                        stream.Serialize(ref serializeBuffer);
                        this.propertyInfoSetter[propertyInfo](serializeBuffer);
                    }
                    else if (propertyInfo.PropertyType == typeof(float))
                    {
                        float serializeBuffer = default(float);
                        stream.Serialize(ref serializeBuffer);
                        this.propertyInfoSetter[propertyInfo](serializeBuffer);
                    }
                    else if (propertyInfo.PropertyType == typeof(int))
                    {
                        IntSetter(stream, propertyInfo);
                    }
                    else if (propertyInfo.PropertyType == typeof(NetworkPlayer))
                    {
                        NetworkPlayer serializeBuffer = default(NetworkPlayer);
                        stream.Serialize(ref serializeBuffer);
                        this.propertyInfoSetter[propertyInfo](serializeBuffer);
                    }
                    else if (propertyInfo.PropertyType == typeof(NetworkViewID))
                    {
                        NetworkViewID serializeBuffer = default(NetworkViewID);
                        stream.Serialize(ref serializeBuffer);
                        this.propertyInfoSetter[propertyInfo](serializeBuffer);
                    }
                    else if (propertyInfo.PropertyType == typeof(Quaternion))
                    {
                        Quaternion serializeBuffer = default(Quaternion);
                        stream.Serialize(ref serializeBuffer);
                        this.propertyInfoSetter[propertyInfo](serializeBuffer);
                    }
                    else if (propertyInfo.PropertyType == typeof(short))
                    {
                        short serializeBuffer = default(short);
                        stream.Serialize(ref serializeBuffer);
                        this.propertyInfoSetter[propertyInfo](serializeBuffer);
                    }
                    else if (propertyInfo.PropertyType == typeof(Vector3))
                    {
                        Vector3 serializeBuffer = default(Vector3);
                        stream.Serialize(ref serializeBuffer);
                        this.propertyInfoSetter[propertyInfo](serializeBuffer);
                    }
                }
            }
        }

        /// <summary>
        /// Unboxes the value as int; a boxed enum whose underlying type is int can also be unboxed
        /// this way.
        /// </summary>
        private static void IntGetter(BitStream stream, object originalValue)
        {
            int serializeBuffer = (int)originalValue;
            stream.Serialize(ref serializeBuffer);
        }

        /// <summary>
        /// Reads one int from the stream. For enums, Enum.ToObject builds the matching value, so 2
        /// becomes the member whose value is 2.
        /// </summary>
        private void IntSetter(BitStream stream, PropertyInfo propertyInfo, bool isEnum = false)
        {
            int serializeBuffer = default(int);
            stream.Serialize(ref serializeBuffer);

            if (isEnum)
                this.propertyInfoSetter[propertyInfo](
                    Enum.ToObject(propertyInfo.PropertyType, serializeBuffer));
            else
                this.propertyInfoSetter[propertyInfo](serializeBuffer);
        }
    }
}
