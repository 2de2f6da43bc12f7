/*
 * Checks the reflection-based copy and mapping helpers. These cover copying between properties
 * with string conversion, name matching that ignores case or cuts one leading character, and
 * DataRow and dictionary mapping. They also cover entity-to-dictionary and entity-to-list views,
 * deep clones, and the small split, combine and list helpers. Each test builds objects with known
 * initial values, runs one helper, and compares fields, so the expected values come straight from
 * the initializers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using Xunit;

namespace RallaNex.BrateBex.Tests
{
    public class ObjectToolsTests
    {
        /// <summary>
        /// Every value is a string, so copying into Destination exercises conversion to each target
        /// type.
        /// </summary>
        public class Source
        {
            public string Name { get; set; } = "n";
            public string Age { get; set; } = "12";
            public string Active { get; set; } = "1";
            public string When { get; set; } = "2024-01-02";
            public string Ratio { get; set; } = "1.5";
            public string Price { get; set; } = "2.25";
            public string Weight { get; set; } = "3.5";
        }

        public class Destination
        {
            /// <summary>
            /// The upper-case NAME shows that names are matched without regard to case.
            /// </summary>
            public string NAME { get; set; }
            public int Age { get; set; }
            public bool Active { get; set; }
            public DateTime When { get; set; }
            public double Ratio { get; set; }
            public decimal Price { get; set; }
            public float Weight { get; set; }
        }

        public class PrefixedSource
        {
            public string sName { get; set; } = "n";
            public string sPrice { get; set; } = "2.25";
        }

        public class PrefixedDestination
        {
            public string dName { get; set; }
            public decimal dPrice { get; set; }
        }

        /// <summary>
        /// Both copy versions use this check. "1" must become true, "2024-01-02" must become
        /// midnight of that date, and the number strings must become their exact double, decimal
        /// and float values.
        /// </summary>
        private static void AssertCopied(Destination des)
        {
            Assert.Equal("n", des.NAME);
            Assert.Equal(12, des.Age);
            Assert.True(des.Active);
            Assert.Equal(new DateTime(2024, 1, 2), des.When);
            Assert.Equal(1.5, des.Ratio);
            Assert.Equal(2.25m, des.Price);
            Assert.Equal(3.5f, des.Weight);
        }

        [Fact]
        public void AutoCopyMappingCopiesAndConvertsEachType()
        {
            var des = new Destination();
            UsKObjTools.AutoCopyMapping(des, new Source());
            AssertCopied(des);
        }

        [Fact]
        public void AutoCopyMappingCutsTheSourceOrTheDestinationName()
        {
            var fromSource = new Destination();
            // MoveSrcOne drops the first character of each source name, so sName meets NAME and
            // sPrice meets Price.
            UsKObjTools.AutoCopyMapping(fromSource, new PrefixedSource(), UsKObjTools.UsKAutoCopyModel.MoveSrcOne);
            Assert.Equal("n", fromSource.NAME);
            Assert.Equal(2.25m, fromSource.Price);

            var toPrefixed = new PrefixedDestination();
            // MoveDesOne drops the first character of each destination name instead, so dName
            // looks for Name in Source.
            UsKObjTools.AutoCopyMapping(toPrefixed, new Source(), UsKObjTools.UsKAutoCopyModel.MoveDesOne);
            Assert.Equal("n", toPrefixed.dName);
            Assert.Equal(2.25m, toPrefixed.dPrice);
        }

        [Fact]
        public void AutoCopyMappingV2CopiesAndConverts()
        {
            var des = new Destination();
            UsKObjTools.AutoCopyMappingV2(des, new Source());
            AssertCopied(des);

            var cut = new Destination();
            UsKObjTools.AutoCopyMappingV2(cut, new PrefixedSource(), UsKObjTools.UsKAutoCopyModel.MoveSrcOne);
            Assert.Equal(2.25m, cut.Price);
        }

        [Fact]
        public void PropertyInfoSetValueConvertsTheValue()
        {
            var des = new Destination();
            // The string is converted to the property's type before it is set.
            UsKObjTools.PropertyInfo_SetValue(des, typeof(Destination).GetProperty("Price"), "2.25");
            UsKObjTools.PropertyInfo_SetValue(des, typeof(Destination).GetProperty("Weight"), "3.5");
            UsKObjTools.PropertyInfo_SetValue(des, typeof(Destination).GetProperty("Active"), "true");
            Assert.Equal(2.25m, des.Price);
            Assert.Equal(3.5f, des.Weight);
            Assert.True(des.Active);
        }

        /// <summary>
        /// Every name starts with t, which the mapping cuts off before it looks for a column or
        /// key.
        /// </summary>
        public class Row
        {
            public string tName { get; set; }
            public string tCode { get; set; }
            public int tCount { get; set; }
        }

        [Fact]
        public void DataRowMapsStringColumnsByTheCutName()
        {
            var table = new DataTable();
            table.Columns.Add("Name", typeof(string));
            table.Columns.Add("Code", typeof(string));
            table.Rows.Add("n", DBNull.Value);

            // DBNull in a string column becomes an empty string and replaces the earlier "old".
            // tCount has no column and is not checked.
            var row = (Row)UsKReflectionTools.UsK_DataRowToEntity(table.Rows[0], new Row { tCode = "old" });

            Assert.Equal("n", row.tName);
            Assert.Equal("", row.tCode);
        }

        [Fact]
        public void DictionaryAssignsValuesOfThePropertysOwnType()
        {
            // The keys match the cut names regardless of case, and the int 5 goes into the int
            // property unchanged.
            var dict = new Dictionary<string, object> { ["NAME"] = "n", ["count"] = 5 };
            var row = (Row)UsKReflectionTools.UsK_DictionaryToEntity(dict, new Row());
            Assert.Equal("n", row.tName);
            Assert.Equal(5, row.tCount);
        }

        public class Entity
        {
            public string Name { get; set; } = "n";
            public string Empty { get; set; }
            public int Count { get; set; }
            public Inner Child { get; set; } = new Inner();
        }

        public class Inner
        {
            public string Value { get; set; } = "v";
        }

        [Fact]
        public void EntityToDictionaryLeavesEmptyValuesOutUnlessAll()
        {
            var entity = new Entity { Child = null };
            // By default names are lowercased and null members (Empty and the cleared Child) are
            // left out. Count is kept even though its value is 0.
            Assert.Equal(new[] { "count", "name" }, UsKReflectionTools.UsK_Get_EntityToDictionary_OneConfig(entity).Keys.OrderBy(k => k));
            // With these flags the original names come back and every property is listed,
            // including the null ones.
            var all = UsKReflectionTools.UsK_Get_EntityToDictionary_OneConfig(entity, false, false, true);
            Assert.Equal(new[] { "Child", "Count", "Empty", "Name" }, all.Keys.OrderBy(k => k));
            Assert.Equal("n", all["Name"]);
        }

        [Fact]
        public void DeepClonesGiveEqualSeparateCopies()
        {
            var source = new Entity { Count = 3 };
            // Both cloners must make a new object and a new Child rather than share the nested
            // reference.
            foreach (var copy in new[] { UsKReflectionTools.UsK_DeepCloneByJson(source), UsKReflectionTools.UsK_DeepCloneByReflect(source) })
            {
                Assert.NotSame(source, copy);
                Assert.NotSame(source.Child, copy.Child);
                Assert.Equal(("n", 3, "v"), (copy.Name, copy.Count, copy.Child.Value));
            }
        }

        public class Holder
        {
            public string[] Names { get; set; } = { "a", "b" };
            public int[] Numbers { get; set; } = { 1, 2 };
            public Inner[] Children { get; set; } = { new Inner() };
            public Dictionary<string, int> Scores { get; set; } = new Dictionary<string, int> { ["x"] = 1 };
            public ArrayList Items { get; set; } = new ArrayList { "i", 2 };
        }

        [Fact]
        public void DeepCloneByReflectCopiesArraysDictionariesAndPlainLists()
        {
            var source = new Holder();
            // Assert.Equal compares arrays, dictionaries and lists element by element, so equal
            // content and separate identity are checked separately.
            var copy = UsKReflectionTools.UsK_DeepCloneByReflect(source);
            Assert.Equal(source.Names, copy.Names);
            Assert.Equal(source.Numbers, copy.Numbers);
            Assert.Equal("v", copy.Children[0].Value);
            Assert.NotSame(source.Children[0], copy.Children[0]);
            Assert.Equal(source.Scores, copy.Scores);
            Assert.NotSame(source.Scores, copy.Scores);
            Assert.Equal(source.Items, copy.Items);
            Assert.NotSame(source.Items, copy.Items);
        }

        public class Described
        {
            [Description("the name")]
            public string Name { get; set; } = "n";
            public string Empty { get; set; }
        }

        [Fact]
        public void EntityToListAndDictCarryKeysValuesAndAttributes()
        {
            // Entries come in declaration order with key, value and the property's attribute of
            // the given type, or null when the property has none.
            var items = UsKReflectionV2Tools.UsK_EntityToList<DescriptionAttribute>(new Described());
            Assert.Equal(new[] { "Name", "Empty" }, items.Select(i => i.key));
            Assert.Equal("the name", items[0].attr.Description);
            Assert.Null(items[1].attr);
            Assert.Equal("n", UsKReflectionV2Tools.UsK_EntityToDict<DescriptionAttribute>(new Described())["Name"].value);

            Assert.Equal(new[] { "Name", "Empty" }, UsKReflectionV2Tools.UsK_EntityToList(new Described()).Select(i => i.key));
            // A null property is still listed, with a null value.
            Assert.Null(UsKReflectionV2Tools.UsK_EntityToDict(new Described())["Empty"].value);
        }

        [Fact]
        public void EntityToListFollowsItsConfig()
        {
            var config = new UsKReflection_Config { IsToLower = true, IsMoveLeftOne = true, IsAllProperties = false };
            // Name is lowercased and then loses its first character, giving "ame". Empty is
            // dropped because its value is null and not all properties are requested.
            Assert.Equal(new[] { "ame" }, UsKReflectionV2Tools.UsK_EntityToList(new Described(), config).Select(i => i.key));
            Assert.Equal(new[] { "ame" }, UsKReflectionV2Tools.UsK_EntityToList<DescriptionAttribute>(new Described(), config).Select(i => i.key));
        }

        [Fact]
        public void SplitListAndCombineObjects()
        {
            // Seven items in groups of three give groups of 3, 3 and 1, with 7 alone in the last
            // group.
            var groups = UsKOtherTools.UsK_SplitList(Enumerable.Range(1, 7).ToList(), 3);
            Assert.Equal(new[] { 3, 3, 1 }, groups.Select(g => g.Count));
            Assert.Equal(7, groups[2][0]);

            // The null entry is skipped. For the repeated key b, the first value, 2, is kept.
            var combined = UsKOtherTools.UsKGetCombineObject(new List<object> { new { a = 1, b = 2 }, null, new { b = 3, c = 4 } });
            Assert.Equal(new Dictionary<string, object> { ["a"] = 1, ["b"] = 2, ["c"] = 4 }, combined);
        }

        [Fact]
        public void ListToolsKeepUniqueStrings()
        {
            // Adding "a" twice keeps one copy, and each call returns the list, so the calls chain.
            var list = new UsKListTools().AddString("a").AddString("b").AddString("a").AddString("c").DeleteString("b");
            Assert.Equal("a;c", list.ToStringU(";"));
            Assert.Equal(new[] { "a", "c" }, list.ToList());
            // After Clear, the joined text is empty.
            Assert.Equal("", list.Clear().ToStringU());
        }
    }
}
