using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;

namespace Object_Desktop_Manager.Utilities
{
    /// <summary>
    /// Provides cached, reflective access to an object instance's properties.
    /// </summary>
    public static class PropertyCache
    {

        #region Properties Instances

        /// <summary>
        /// Gets the internal cache collection for get properties.
        /// <para>The cache collection is a two level dictionary, with the first key being the <see cref="System.Type"/> that owns the property,and the second key being the property name of the property on that owner type.</para>
        /// </summary>
        static ReflectiveCacheCollection<PropertyGetCacheEntry> InternalGetCollection
        {
            get
            {
                // This lazy creation has no lock of its own. Callers reach it from inside
                // InternalGetCollectionLock.
                if (_internalGetCollection == null)
                {
                    _internalGetCollection = new ReflectiveCacheCollection<PropertyGetCacheEntry>();
                }
                return _internalGetCollection;
            }
        }

        /// <summary>
        /// Used to lock access to the internal get collection.
        /// </summary>
        private static readonly object InternalGetCollectionLock = new object();

        /// <summary>
        /// A private variable that holds the collection for internal use.
        /// </summary>
        private static ReflectiveCacheCollection<PropertyGetCacheEntry> _internalGetCollection = null;


        /// <summary>
        /// Gets the internal cache collection for set properties.
        /// <para>The cache collection is a two level dictionary, with the first key being the <see cref="System.Type"/> that owns the property,and the second key being the property name of the property on that owner type.</para>
        /// </summary>
        private static ReflectiveCacheCollection<PropertySetCacheEntry> InternalSetCollection
        {
            get
            {
                // Same lazy creation for setters. Callers reach it from inside
                // InternalSetCollectionLock.
                if (_internalSetCollection == null)
                {
                    _internalSetCollection = new ReflectiveCacheCollection<PropertySetCacheEntry>();
                }
                return _internalSetCollection;
            }
        }

        /// <summary>
        /// Used to lock access to the internal set collection.
        /// </summary>
        private static readonly object InternalSetCollectionLock = new object();

        /// <summary>
        /// A private variable that holds the collection for internal use.
        /// </summary>
        private static ReflectiveCacheCollection<PropertySetCacheEntry> _internalSetCollection = null;

        #endregion


        #region Public PropertyInfo Accessors

        /// <summary>
        /// Gets a <see cref="PropertyInfo"/> that represents the get ability of a property.Returns null if the property cannot be read or does not exist.
        /// </summary>
        /// <param name="instanceType">The <see cref="Type"/> that owns the property.</param>
        /// <param name="propertyName">The name of the property to find.</param>
        /// <returns>The <see cref="PropertyInfo"/> that represents the requested property, otherwise null.</returns>
        public static PropertyInfo GetPropertyInfo(Type instanceType, string propertyName)
        {
            PropertyGetCacheEntry cacheEntry = null;

            // The lookup and the later caching happen under separate locks. Two threads that both
            // miss both call CachePropertyGetter, and the second one gets the first one's entry.
            lock (InternalGetCollectionLock)
                cacheEntry = InternalGetCollection[instanceType, propertyName];

            if (cacheEntry != null)
                return cacheEntry.Info;

            try
            {
                // CachePropertyGetter returns null for a property that exists but cannot be read.
                // A missing property makes it throw InvalidOperationException, and the catch below
                // turns that into a null result.
                if (CachePropertyGetter(instanceType, propertyName) == null)
                    return null;
                // The entry is read again because CachePropertyGetter returns only the delegate,
                // while the PropertyInfo is kept in the cache entry.
                lock (InternalGetCollectionLock)
                    cacheEntry = InternalGetCollection[instanceType, propertyName];

                if (cacheEntry != null)
                    return cacheEntry.Info;

                return null;
            }
            catch (InvalidOperationException)
            {
                return null;
            }
        }


        /// <summary>
        /// Gets a set of <see cref="PropertyInfo"/> objects that represent the properties of a type.
        /// </summary>
        /// <param name="instanceType">The <see cref="Type"/> that owns the properties.</param>
        /// <returns>The <see cref="PropertyInfo"/> objects that represent the requested properties.</returns>
        public static IEnumerable<PropertyInfo> GetPropertyInfos(Type instanceType)
        {
            // Entries for unreadable properties have a null Info and are left out.
            return PropertyCache.GetPropertyGettersOfType(instanceType).Where(c => c.Value.Info != null).Select(c => c.Value.Info);
        }

        #endregion

        #region Property Getters

        #region Accessors


        /// <summary>
        /// Gets the value of a property.
        /// </summary>
        /// <typeparam name="T">The <see cref="Type"/> that owns the property being retrieved.</typeparam>
        /// <param name="instance">The instance to invoke the method on.</param>
        /// <param name="propertyName">The name of the property to invoke.</param>
        /// <param name="returnValue">The return value of the property.</param>
        /// <returns>True if the property was able to get the value.</returns>
        public static bool GetValue<T>(object instance, string propertyName, out object returnValue)
        {
            return GetValue(instance, typeof(T), propertyName, out returnValue);
        }


        /// <summary>
        /// Gets the value of a property.
        /// </summary>
        /// <param name="instance">The instance to invoke the method on.</param>
        /// <param name="instanceType">The <see cref="Type"/> that owns the property being retrieved.</param>
        /// <param name="propertyName">The name of the property to invoke.</param>
        /// <param name="returnValue">The return value of the property.</param>
        /// <returns>True if the property was able to get the value.</returns>
        public static bool GetValue(object instance, Type instanceType, string propertyName, out object returnValue)
        {
            if (instanceType == null)
            {
                // A null instance on its own is allowed because it stands for a static property.
                // Only a null instanceType is rejected, with a longer message when both are null.
                if (instance == null)
                    throw new ArgumentNullException("instanceType", "When the \"instance\" parameter is null, the property to be invoked is considered to be static. In these cases where \"instance\" is null, the \"instanceType\" parameter may not be null.");

                throw new ArgumentNullException("instanceType");
            }

            PropertyGetCacheEntry cacheEntry = null;

            lock (InternalGetCollectionLock)
                cacheEntry = InternalGetCollection[instanceType, propertyName];

            if (cacheEntry != null)
            {
                if (cacheEntry.Delegate == null)
                {
                    returnValue = null;
                    return false;
                }
                else
                {
                    // For a static property, instance may be null; the delegate does not use it.
                    returnValue = cacheEntry.Delegate(instance);
                    return true;
                }
            }

            // The entry was missing. This looks up and caches the property, and throws
            // InvalidOperationException when no property of that name exists, instead of returning
            // false.
            PropertyGet getter = CachePropertyGetter(instanceType, propertyName);

            if (getter == null)
            {
                returnValue = null;
                return false;
            }

            returnValue = getter(instance);
            return true;
        }


        /// <summary>
        /// Caches a property getter based on a type to instance dynamic setter.
        /// </summary>
        /// <param name="instanceType">The <see cref="Type"/> that owns the property.</param>
        /// <param name="propertyName">The name of the property to invoke.</param>
        /// <returns>A <see cref="PropertyGet"/> delegate to the property getter.</returns>
        public static PropertyGet CachePropertyGetter(Type instanceType, string propertyName)
        {
            if (instanceType == null)
                throw new ArgumentNullException("instanceType");

            // FlattenHierarchy together with Static finds public and protected static properties
            // of base types. Private statics of a base type are not found.
            PropertyInfo propertyInfo = instanceType.GetProperty(propertyName, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy);

            if (propertyInfo == null)
                throw new InvalidOperationException("A property of the name " + propertyName + " could not be found.");


            return CachePropertyGetter(instanceType, propertyInfo);
        }


        /// <summary>
        /// Caches a property getter based on a type to instance dynamic setter.
        /// </summary>
        /// <param name="instanceType">The <see cref="Type"/> that owns the property.</param>
        /// <param name="actualPropertyName">The actual property name of the property to invoke.</param>
        /// <param name="renderedPropertyName">The name used to identify the property. This is used to register the cache with a different name.</param>
        /// <returns>A <see cref="PropertyGet"/> delegate to the property getter.</returns>
        public static PropertyGet CachePropertyGetter(Type instanceType, string actualPropertyName, string renderedPropertyName)
        {
            if (instanceType == null)
                throw new ArgumentNullException("instanceType");

            PropertyInfo propertyInfo = instanceType.GetProperty(actualPropertyName, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy);

            if (propertyInfo == null)
                throw new InvalidOperationException("A property of the name " + actualPropertyName + " could not be found.");

            // The entry is stored under renderedPropertyName, so lookups by that name find it.
            return CachePropertyGetter(instanceType, propertyInfo, renderedPropertyName);
        }


        /// <summary>
        /// Caches a property getter based on a type to instance dynamic setter.
        /// </summary>
        /// <param name="instanceType">The <see cref="Type"/> that owns the property.</param>
        /// <param name="propertyInfo">The <see cref="PropertyInfo"/> of the property that will be cached.</param>
        /// <param name="renderedPropertyName">The name used to identify the property; null for the property's own name.</param>
        /// <returns>A <see cref="PropertyGet"/> delegate to the property getter.</returns>
        public static PropertyGet CachePropertyGetter(Type instanceType, PropertyInfo propertyInfo, string renderedPropertyName = null)
        {
            if (instanceType == null)
                throw new ArgumentNullException("instanceType");

            if (propertyInfo == null)
                throw new ArgumentNullException("propertyInfo");

            renderedPropertyName = renderedPropertyName ?? propertyInfo.Name;

            lock (InternalGetCollectionLock)
            {
                // A property cached already, by another thread or an earlier call, keeps its entry.
                PropertyGetCacheEntry cached = InternalGetCollection[instanceType, renderedPropertyName];
                if (cached != null)
                    return cached.Delegate;

                PropertyGetCacheEntry entry = new PropertyGetCacheEntry(renderedPropertyName);

                if (propertyInfo.CanRead == false)
                {
                    // A property that cannot be read is still cached, with a null delegate. Later
                    // GetValue calls then return false from the cache without reflecting again.
                    InternalGetCollection[instanceType, renderedPropertyName] = entry;
                    return null;
                }

                MethodInfo getMethod = propertyInfo.GetGetMethod(true);

                // The last argument, restrictedSkipVisibility, lets the emitted IL call non-public
                // getters returned by GetGetMethod(true).
                DynamicMethod getter = new DynamicMethod(
                    instanceType.Name + "_Get_" + renderedPropertyName,
                    typeof(object),
                    new Type[] { typeof(object) },
                    true);

                ILGenerator il = getter.GetILGenerator();

                // A static getter takes no instance. A struct instance is unboxed to the address
                // its getter needs; a class instance is cast.
                if (!getMethod.IsStatic)
                {
                    il.Emit(OpCodes.Ldarg_0);
                    il.Emit(instanceType.IsValueType ? OpCodes.Unbox : OpCodes.Castclass, instanceType);
                }

                // Callvirt dispatches to overrides and also null-checks the instance. Plain Call
                // is used for non-virtual and static getters, and for struct getters.
                if (getMethod.IsVirtual && !instanceType.IsValueType)
                    il.Emit(OpCodes.Callvirt, getMethod);
                else
                    il.Emit(OpCodes.Call, getMethod);

                // Value-type results are boxed so the delegate can return object; reference
                // results are cast to the property type, which only re-checks a value the getter
                // already typed.
                if (propertyInfo.PropertyType.IsValueType)
                    il.Emit(OpCodes.Box, propertyInfo.PropertyType);
                else
                    il.Emit(OpCodes.Castclass, propertyInfo.PropertyType);

                il.Emit(OpCodes.Ret);

                PropertyGet getterDelegate = (PropertyGet)getter.CreateDelegate(typeof(PropertyGet));
                entry.Info = propertyInfo;
                entry.Delegate = getterDelegate;

                // The indexer setter passes throwErrorOnDuplicate as true; the check above keeps
                // this add from meeting a name already cached.
                InternalGetCollection[instanceType, renderedPropertyName] = entry;
                return getterDelegate;
            }
        }

        #endregion
        #endregion

        #region Property Setters

        #region Accessors


        /// <summary>
        /// Sets the value of a property.
        /// </summary>
        /// <typeparam name="T">The <see cref="Type"/> that owns the property being set.</typeparam>
        /// <param name="instance">The instance to invoke the method on.</param>
        /// <param name="propertyName">The name of the property to invoke.</param>
        /// <param name="value">The value of the property.</param>
        /// <returns><b>True</b> if the property was able to be set, otherwise false.</returns>
        public static bool SetValue<T>(object instance, string propertyName, object value)
        {
            return SetValue(instance, typeof(T), propertyName, value);
        }

        /// <summary>
        /// Sets the value of a property.
        /// </summary>
        /// <param name="instance">The instance to invoke the method on.</param>
        /// <param name="instanceType">The <see cref="Type"/> that owns the property being set.</param>
        /// <param name="propertyName">The name of the property to invoke.</param>
        /// <param name="value">The value of the property.</param>
        /// <returns><b>True</b> if the property was able to be set, otherwise false.</returns>
        public static bool SetValue(object instance, Type instanceType, string propertyName, object value)
        {
            if (instanceType == null)
            {
                // Same rule as GetValue: a null instance means the property is static, so
                // instanceType is required.
                if (instance == null)
                    throw new ArgumentNullException("instanceType", "When the \"instance\" parameter is null, the property to be invoked is considered to be static. In these cases where \"instance\" is null, the \"instanceType\" parameter may not be null.");

                throw new ArgumentNullException("instanceType");
            }

            PropertySetCacheEntry cacheEntry = null;

            lock (InternalSetCollectionLock)
                cacheEntry = InternalSetCollection[instanceType, propertyName];

            if (cacheEntry != null)
            {
                if (cacheEntry.Delegate == null)
                    return false;
                else
                {
                    cacheEntry.Delegate(instance, value);
                    return true;
                }
            }

            // Like GetValue, a missing property surfaces as InvalidOperationException. Only a
            // property with no setter gives false.
            PropertySet setter = CachePropertySetter(instanceType, propertyName);

            if (setter == null)
                return false;

            setter(instance, value);
            return true;
        }

        /// <summary>
        /// Caches a property setter based on a type to instance dynamic setter.
        /// </summary>
        /// <param name="instanceType">The <see cref="Type"/> that owns the property.</param>
        /// <param name="propertyName">The name of the property to invoke.</param>
        /// <returns>A <see cref="PropertySet"/> delegate to the property setter.</returns>
        public static PropertySet CachePropertySetter(Type instanceType, string propertyName)
        {
            if (instanceType == null)
                throw new ArgumentNullException("instanceType");

            PropertyInfo propertyInfo = instanceType.GetProperty(propertyName, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy);

            if (propertyInfo == null)
                throw new InvalidOperationException("A property of the name " + propertyName + " could not be found.");


            return CachePropertySetter(instanceType, propertyInfo);
        }


        /// <summary>
        /// Caches a property setter based on a type to instance dynamic setter.
        /// </summary>
        /// <param name="instanceType">The <see cref="Type"/> that owns the property.</param>
        /// <param name="actualPropertyName">The actual property name of the property to invoke.</param>
        /// <param name="renderedPropertyName">The name used to identify the property. This is used to register the cache with a different name.</param>
        /// <returns>A <see cref="PropertySet"/> delegate to the property setter.</returns>
        public static PropertySet CachePropertySetter(Type instanceType, string actualPropertyName, string renderedPropertyName)
        {
            if (instanceType == null)
                throw new ArgumentNullException("instanceType");

            PropertyInfo propertyInfo = instanceType.GetProperty(actualPropertyName, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy);

            if (propertyInfo == null)
                throw new InvalidOperationException("A property of the name " + actualPropertyName + " could not be found.");

            // As with the getter overload, the entry is stored under renderedPropertyName.
            return CachePropertySetter(instanceType, propertyInfo, renderedPropertyName);
        }


        /// <summary>
        /// Caches a property setter based on a type to instance dynamic setter.
        /// </summary>
        /// <param name="instanceType">The <see cref="Type"/> that owns the property.</param>
        /// <param name="propertyInfo">The <see cref="PropertyInfo"/> of the property that will be cached.</param>
        /// <param name="renderedPropertyName">The name used to identify the property; null for the property's own name.</param>
        /// <returns>A <see cref="PropertySet"/> delegate to the property setter.</returns>
        public static PropertySet CachePropertySetter(Type instanceType, PropertyInfo propertyInfo, string renderedPropertyName = null)
        {
            if (instanceType == null)
                throw new ArgumentNullException("instanceType");

            if (propertyInfo == null)
                throw new ArgumentNullException("propertyInfo");

            renderedPropertyName = renderedPropertyName ?? propertyInfo.Name;

            lock (InternalSetCollectionLock)
            {
                PropertySetCacheEntry cached = InternalSetCollection[instanceType, renderedPropertyName];
                if (cached != null)
                    return cached.Delegate;

                PropertySetCacheEntry entry = new PropertySetCacheEntry(renderedPropertyName);

                if (propertyInfo.CanWrite == false)
                {
                    // A property that cannot be written is cached with a null delegate, so
                    // SetValue returns false on every later call without another lookup.
                    InternalSetCollection[instanceType, renderedPropertyName] = entry;
                    return null;
                }

                MethodInfo setMethod = propertyInfo.GetSetMethod(true);

                // restrictedSkipVisibility is true, so non-public setters can be called.
                // GetSetMethod(true) includes them.
                DynamicMethod setter = new DynamicMethod(
                    instanceType.Name + "_Set_" + renderedPropertyName,
                    typeof(void),
                    new Type[] { typeof(object), typeof(object) },
                    true);

                ILGenerator il = setter.GetILGenerator();

                // As in the getter: no instance for a static setter, and the boxed struct itself
                // is set, not a copy.
                if (!setMethod.IsStatic)
                {
                    il.Emit(OpCodes.Ldarg_0);
                    il.Emit(instanceType.IsValueType ? OpCodes.Unbox : OpCodes.Castclass, instanceType);
                }

                il.Emit(OpCodes.Ldarg_1);

                if (propertyInfo.PropertyType.IsValueType)
                {
                    // Primitive values go through Convert.To<TypeName>(object), so a boxed int can
                    // set a long property and a string such as "5" can set an int property. The
                    // method is looked up by the type's short name, for example "ToInt32" for
                    // System.Int32. A primitive with no matching Convert method (IntPtr, UIntPtr) is
                    // unboxed like any other struct.
                    MethodInfo convertMethod = propertyInfo.PropertyType.IsPrimitive ? typeof(Convert).GetMethod("To" + propertyInfo.PropertyType.Name, BindingFlags.Static | BindingFlags.Public, null, new Type[] { typeof(object) }, null) : null;
                    if (convertMethod != null)
                        il.Emit(OpCodes.Call, convertMethod);
                    else
                        il.Emit(OpCodes.Unbox_Any, propertyInfo.PropertyType);
                }
                else
                    il.Emit(OpCodes.Castclass, propertyInfo.PropertyType);

                // Callvirt is used for virtual setters so that overrides in derived types are
                // honored; plain Call is used for non-virtual, static and struct setters.
                if (setMethod.IsVirtual && !instanceType.IsValueType)
                    il.Emit(OpCodes.Callvirt, setMethod);
                else
                    il.Emit(OpCodes.Call, setMethod);

                il.Emit(OpCodes.Ret);

                PropertySet setterDelegate = (PropertySet)setter.CreateDelegate(typeof(PropertySet));
                entry.Info = propertyInfo;
                entry.Delegate = setterDelegate;

                // As for getters, a name already cached was returned above before this add.
                InternalSetCollection[instanceType, renderedPropertyName] = entry;
                return setterDelegate;
            }
        }


        /// <summary>
        /// Caches all of the settable properties from a <paramref name="instanceType"/>.
        /// </summary>
        /// <param name="instanceType">The <see cref="Type"/> to cache the property setters from.</param>
        public static void CacheSetPropertiesOfType(Type instanceType)
        {
            // Every declared property is cached. Properties of the type that are already cached
            // keep their entries.
            foreach (PropertyInfo property in instanceType.GetProperties(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                CachePropertySetter(instanceType, property);
        }

        /// <summary>
        /// Caches all of the gettable properties from a <paramref name="instanceType"/>.
        /// </summary>
        /// <param name="instanceType">The <see cref="Type"/> to cache the property getters from.</param>
        public static void CacheGetPropertiesOfType(Type instanceType)
        {
            // Every property is added; any property already cached for this type keeps its entry.
            foreach (PropertyInfo property in instanceType.GetProperties(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                CachePropertyGetter(instanceType, property);
        }


        /// <summary>
        /// Gets the internal cached getters of a <paramref name="instanceType"/>.
        /// </summary>
        /// <param name="instanceType">The <see cref="Type"/> to get the property getters from.</param>
        /// <returns>A <see cref="Dictionary"/> of <see cref="PropertyGetCacheEntry"/> objects that represent the property getters of the <paramref name="instanceType"/> are represented because of the key of their property name.</returns>
        public static Dictionary<string, PropertyGetCacheEntry> GetPropertyGettersOfType(Type instanceType)
        {
            lock (InternalGetCollectionLock)
            {
                // Properties cached one at a time before this call are kept, and the rest of the
                // type's properties are added, so the result holds them all.
                CacheGetPropertiesOfType(instanceType);

                // This indexer returns a copy of the per-type dictionary, so changing the returned
                // dictionary does not change the cache.
                Dictionary<string, PropertyGetCacheEntry> gets = InternalGetCollection[instanceType];

                // A type with no properties leaves no entry at all, so an empty dictionary is
                // stored and returned.
                if (gets == null)
                {
                    gets = new Dictionary<string, PropertyGetCacheEntry>();
                    InternalGetCollection[instanceType] = gets;
                }

                return gets;
            }
        }


        /// <summary>
        /// Gets the internal cached setters of a <paramref name="instanceType"/>.
        /// </summary>
        /// <param name="instanceType">The <see cref="Type"/> to get the property setters from.</param>
        /// <returns>A <see cref="Dictionary"/> of <see cref="PropertySetCacheEntry"/> objects that represent the property setters of the <paramref name="instanceType"/> are represented because of the key of their property name.</returns>
        public static Dictionary<string, PropertySetCacheEntry> GetPropertySettersOfType(Type instanceType)
        {
            lock (InternalSetCollectionLock)
            {
                // As with the getters, every property of the type is cached first, and this
                // returns a copy.
                CacheSetPropertiesOfType(instanceType);
                Dictionary<string, PropertySetCacheEntry> sets = InternalSetCollection[instanceType];

                // An empty dictionary is stored and returned for a type with no properties.
                if (sets == null)
                {
                    sets = new Dictionary<string, PropertySetCacheEntry>();
                    InternalSetCollection[instanceType] = sets;
                }

                return sets;
            }
        }


        #endregion
        #endregion

    }


    /// <summary>
    /// A cache entry for a <see cref="PropertyInfo"/>, and it's <see cref="PropertyGet"/> delegate.
    /// </summary>
    public class PropertyGetCacheEntry : ReflectiveCacheEntry
    {

        /// <summary>
        /// Gets or sets the <see cref="PropertyGet"/> delegate that represents this property getter.
        /// </summary>
        public virtual PropertyGet Delegate 
        {
            get;
            set;
        }


        /// <summary>
        /// Gets or sets the <see cref="PropertyInfo"/> that represents this property getter.
        /// </summary>
        public virtual PropertyInfo Info
        {
            get;
            set;
        }



        /// <summary>
        /// Initializes a new <see cref="PropertyGetCacheEntry"/> instance.
        /// </summary>
        public PropertyGetCacheEntry()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new <see cref="PropertyGetCacheEntry"/> instance.
        /// </summary>
        /// <param name="propertyName">The name of the property associated with this property getter.</param>
        public PropertyGetCacheEntry(string propertyName)
            : base(propertyName)
        {
        }

        /// <summary>
        /// Initializes a new <see cref="PropertyGetCacheEntry"/> instance.
        /// </summary>
        /// <param name="propertyName">The name of the property associated with this property getter.</param>
        /// <param name="info">The <see cref="PropertyInfo"/> of the property associated with this property getter.</param>
        /// <param name="del">The <see cref="PropertyGet"/> delegate that represents this property getter.</param>
        public PropertyGetCacheEntry(string propertyName, PropertyInfo info, PropertyGet del)
            : base(propertyName, null, null)
        {
            // Info and Delegate are set here and not through the base constructor. This type's
            // Info and Delegate hide the base members with different types.
            this.Info = info;
            this.Delegate = del;
        }
    }


    /// <summary>
    /// A cache entry for a <see cref="PropertyInfo"/>, and it's <see cref="PropertySet"/> delegate.
    /// </summary>
    public class PropertySetCacheEntry : ReflectiveCacheEntry
    {

        /// <summary>
        /// Gets or sets the <see cref="PropertySet"/> delegate that represents this property setter.
        /// </summary>
        public virtual PropertySet Delegate 
        {
            get;
            set;
        }


        /// <summary>
        /// Gets or sets the <see cref="PropertyInfo"/> that represents this property setter.
        /// </summary>
        public virtual PropertyInfo Info
        {
            get;
            set;
        }



        /// <summary>
        /// Initializes a new <see cref="PropertySetCacheEntry"/> instance.
        /// </summary>
        public PropertySetCacheEntry()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new <see cref="PropertySetCacheEntry"/> instance.
        /// </summary>
        /// <param name="propertyName">The name of the property associated with this property setter.</param>
        public PropertySetCacheEntry(string propertyName)
            : base(propertyName)
        {
        }

        /// <summary>
        /// Initializes a new <see cref="PropertySetCacheEntry"/> instance.
        /// </summary>
        /// <param name="propertyName">The name of the property associated with this property setter.</param>
        /// <param name="info">The <see cref="PropertyInfo"/> of the property associated with this property setter.</param>
        /// <param name="del">The <see cref="PropertySet"/> delegate that represents this property setter.</param>
        public PropertySetCacheEntry(string propertyName, PropertyInfo info, PropertySet del)
            : base(propertyName, null, null)
        {
            // The typed Info and Delegate are set directly, and the base members are left null.
            this.Info = info;
            this.Delegate = del;
        }
    }



    /// <summary>
    /// A two-dimensional dictionary used to store <see cref="ReflectiveCacheEntry"/>.
    /// </summary>
    [Serializable]
    public class ReflectiveCacheCollection<T>
        : Dictionary<string, Dictionary<string, T>> where T : ReflectiveCacheEntry
    {

        /// <summary>
        /// Gets a <see cref="ReflectiveCacheEntry"/> from the cache using a <paramref name="type"/> and <paramref name="itemName"/>.
        /// </summary>
        /// <param name="type">The <see cref="Type"/> associated with the <paramref name="itemName"/>.</param>
        /// <param name="itemName">The name of the cache item; that is or property, method, or constructor name.</param>
        /// <returns>A <see cref="ReflectiveCacheEntry"/> that represents the items associated with the <paramref name="type"/> and <paramref name="itemName"/> respectively; Otherwise null.</returns>
        /// <remarks>Cache property names are case sensitive.</remarks>
        public T this[Type type, string itemName]
        {
            get { return GetCacheItem(type, itemName); }
            set { AddCacheItem(type, itemName, value, true); }
        }


        /// <summary>
        /// Gets a <see cref="Dictionary{T}"/> of <see cref="ReflectiveCacheEntry"/> from the cache using a <paramref name="type"/>.
        /// </summary>
        /// <param name="type">The <see cref="Type"/> of the collection.</param>
        /// <returns>A cloned <see cref="Dictionary{T}"/> of <see cref="ReflectiveCacheEntry"/> that represents the cached items of the <paramref name="type"/>;Otherwise null.</returns>
        public Dictionary<string, T> this[Type type]
        {
            get
            {
                // The outer key is AssemblyQualifiedName, so types with the same name from
                // different assemblies or versions are kept apart. A copy of the inner dictionary
                // is returned so callers cannot change the cache.
                if (this.TryGetValue(type.AssemblyQualifiedName, out Dictionary<string, T> members))
                    return new Dictionary<string, T>(members);
                else
                    return null;
            }
            set
            {
                // This replaces the whole member dictionary for the type, dropping any entries
                // that were already cached for it.
                this[type.AssemblyQualifiedName] = value;
            }
        }



        /// <summary>
        /// Initializes a new <see cref="ReflectiveCacheCollection{T}"/> instance.
        /// </summary>
        public ReflectiveCacheCollection()
            : base()
        {
        }


        /// <summary>
        /// Adds a reflective cache entry to the cache.
        /// </summary>
        /// <param name="type">The <see cref="Type"/> to add the cache item to.</param>
        /// <param name="itemName">The name of the reflective member that is represented by the cache entry being added.</param>
        /// <param name="cacheItem">The <see cref="ReflectiveCacheEntry"/> that represents the reflective member.</param>
        /// <param name="throwErrorOnDuplicate">Whether or not an error should be thrown if a cache entry already exists.</param>
        protected void AddCacheItem(Type type, string itemName, T cacheItem, bool throwErrorOnDuplicate)
        {
            if (type == null)
                throw new ArgumentNullException("type");

            if (this.TryGetValue(type.AssemblyQualifiedName, out Dictionary<string, T> members))
            {
                // Item names are compared with the default ordinal string comparer, so "Name" and
                // "name" are separate entries.
                if (members.ContainsKey(itemName) && throwErrorOnDuplicate)
                    throw new ArgumentException("A " + typeof(T).Name + " already exists with the same name.");

                members[itemName] = cacheItem;
            }
            else
            {
                members = new Dictionary<string, T>();
                members[itemName] = cacheItem;

                this[type.AssemblyQualifiedName] = members;
            }
        }


        /// <summary>
        /// Gets a <see cref="ReflectiveCacheEntry"/> from the cache using a <paramref name="type"/> and <paramref name="itemName"/>.
        /// </summary>
        /// <param name="type">The <see cref="Type"/> associated with the <paramref name="itemName"/>.</param>
        /// <param name="itemName">The name of the cache item; that is or property, method, or constructor name.</param>
        /// <returns>A <see cref="ReflectiveCacheEntry"/> that represents the items associated with the <paramref name="type"/> and <paramref name="itemName"/> respectively; Otherwise null.</returns>
        protected T GetCacheItem(Type type, string itemName)
        {
            if (type == null)
                throw new ArgumentNullException("type");

            if (this.TryGetValue(type.AssemblyQualifiedName, out Dictionary<string, T> members))
            {
                if (members.TryGetValue(itemName, out T val))
                    return val;
                else
                    return default(T);
            }
            else
                return default(T);
        }


        /// <summary>
        /// Gets the cache items of a <paramref name="type"/>.
        /// </summary>
        /// <param name="type">The <see cref="Type"/> to enumerate the <see cref="ReflectiveCacheEntry"/> from.</param>
        /// <returns>An <see cref="IEnumerable{T}"/> of <see cref="ReflectiveCacheEntry"/> associated with the <paramref name="type"/> passed.</returns>
        public IEnumerable<T> GetCacheItems(Type type)
        {
            if (type == null)
                throw new ArgumentNullException("type");

            if (this.TryGetValue(type.AssemblyQualifiedName, out Dictionary<string, T> members))
                return members.Values;
            else
                return null;
        }


    }



    /// <summary>
    /// Represents an entry in the <see cref="ReflectiveCacheCollection{T}"/> class.
    /// </summary>
    public class ReflectiveCacheEntry
    {

        /// <summary>
        /// Gets or sets the name of the <see cref="ReflectiveCacheEntry"/>.
        /// </summary>
        public virtual string ItemName { get; set; }


        /// <summary>
        /// Gets or sets the <see cref="ReflectiveCacheEntry"/>.
        /// </summary>
        public virtual MemberInfo Info { get; set; }


        /// <summary>
        /// Gets or sets the delegate of the <see cref="ReflectiveCacheEntry"/>.
        /// </summary>
        public virtual Delegate Delegate { get; set; }



        /// <summary>
        /// Initializes a new <see cref="ReflectiveCacheEntry"/> instance.
        /// </summary>
        public ReflectiveCacheEntry()
        {
        }

        /// <summary>
        /// Initializes a new <see cref="ReflectiveCacheEntry"/> instance.
        /// </summary>
        /// <param name="itemName">The name of the <see cref="MemberInfo"/>  property that represents this <see cref="ReflectiveCacheEntry"/>.</param>
        public ReflectiveCacheEntry(string itemName)
        {
            this.ItemName = itemName;
        }

        /// <summary>
        /// Initializes a new <see cref="ReflectiveCacheEntry"/> instance.
        /// </summary>
        /// <param name="itemName">The name of the <see cref="ReflectiveCacheEntry"/>.</param>
        /// <param name="info">The <see cref="MemberInfo"/> of the <see cref="ReflectiveCacheEntry"/>.</param>
        /// <param name="del">The <see cref="ReflectiveCacheEntry"/>.</param>
        public ReflectiveCacheEntry(string itemName, MemberInfo info, Delegate del)
        {
            this.ItemName = itemName;
            this.Info = info;
            this.Delegate = del;
        }

    }

}
