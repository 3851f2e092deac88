/*
 * Checks PropertyCache, which gets and sets properties by type and name and lists a type's
 * properties. The tests cover many threads using a type the cache has not seen yet, the listing
 * after a single read, static and struct properties, and lookups under another name registered
 * with CachePropertySetter and CachePropertyGetter.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Object_Desktop_Manager.Utilities;
using Xunit;

namespace Object_Desktop_Manager.Tests
{
    /// <summary>
    /// The cached property access that the login dialogs' validation (jobs 4 and 5) reads through.
    /// </summary>
    public class PropertyCacheTests
    {
        /// <summary>
        /// Public and generic, so each closed type made from it is a new type with a Value
        /// property, unseen by the cache.
        /// </summary>
        public class Holder<T>
        {
            public int Value { get; set; }
        }

        private class Listed
        {
            public string First { get; set; }

            public string Second { get; set; }

            /// <summary>
            /// Has no getter, so it must not show up in the readable listing.
            /// </summary>
            public string WriteOnly { set { } }
        }

        private class WithStatic
        {
            /// <summary>
            /// Static, so it is set and read with a null instance.
            /// </summary>
            public static string Shared { get; set; }
        }

        private struct Point
        {
            public int X { get; set; }
        }

        private class Renamed
        {
            public string Actual { get; set; }
        }

        [Fact]
        public async Task FirstReadsAndWritesSideBySideAllSucceed()
        {
            // A type of its own each round, so that every round starts with nothing cached.
            foreach (var argument in typeof(int).Assembly.GetTypes().Where(t => t.IsPublic && !t.IsGenericTypeDefinition).Take(40))
            {
                var type = typeof(Holder<>).MakeGenericType(argument);
                var instance = Activator.CreateInstance(type);
                // The barrier releases all four tasks together, so their first calls on the new
                // type overlap.
                using (var start = new Barrier(4))
                {
                    var runs = Enumerable.Range(0, 4).Select(i => Task.Run(() =>
                    {
                        start.SignalAndWait();
                        // A failed assertion inside any task surfaces when Task.WhenAll is
                        // awaited, failing the test.
                        Assert.True(PropertyCache.SetValue(instance, type, "Value", 3));
                        Assert.True(PropertyCache.GetValue(instance, type, "Value", out object value));
                        Assert.True(PropertyCache.GetPropertyInfos(type).Any());
                    })).ToArray();
                    await Task.WhenAll(runs);
                }
            }
        }

        [Fact]
        public void PropertyInfosListEveryReadablePropertyAfterOneWasRead()
        {
            PropertyCache.GetValue(new Listed { First = "a" }, typeof(Listed), nameof(Listed.First), out object value);

            var names = PropertyCache.GetPropertyInfos(typeof(Listed)).Select(p => p.Name).OrderBy(n => n);

            // Only First and Second come back, although only First was read; WriteOnly has no
            // getter.
            Assert.Equal(new[] { nameof(Listed.First), nameof(Listed.Second) }, names);
        }

        [Fact]
        public void StaticAndStructPropertiesAreReadAndSet()
        {
            Assert.True(PropertyCache.SetValue(null, typeof(WithStatic), nameof(WithStatic.Shared), "shared"));
            Assert.True(PropertyCache.GetValue(null, typeof(WithStatic), nameof(WithStatic.Shared), out object shared));
            Assert.Equal("shared", shared);

            // Boxed once into an object, so SetValue must write X inside that box; GetValue on the
            // same box then gives 5, while a fresh Point would still hold 1.
            object point = new Point { X = 1 };
            Assert.True(PropertyCache.SetValue(point, typeof(Point), nameof(Point.X), 5));
            Assert.True(PropertyCache.GetValue(point, typeof(Point), nameof(Point.X), out object x));
            Assert.Equal(5, x);
        }

        [Fact]
        public void RenderedNamesFindTheirProperty()
        {
            var instance = new Renamed();
            // Registers "Shown" as a second name for Actual, for both setting and getting; the
            // calls below use only "Shown".
            PropertyCache.CachePropertySetter(typeof(Renamed), nameof(Renamed.Actual), "Shown");
            PropertyCache.CachePropertyGetter(typeof(Renamed), nameof(Renamed.Actual), "Shown");

            Assert.True(PropertyCache.SetValue(instance, typeof(Renamed), "Shown", "value"));
            Assert.True(PropertyCache.GetValue(instance, typeof(Renamed), "Shown", out object value));
            Assert.Equal("value", value);
        }
    }
}
