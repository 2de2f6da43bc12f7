/*
 * Pins down the exact output of the two JSON tool classes on one small Item. The checks cover name
 * casing, whether null members appear, the date format, indentation, reading back, and the answer
 * to bad input. Every assertion compares whole strings, so any change in member order or spacing
 * makes it fail.
 */
using System;
using Xunit;

namespace RallaNex.BrateBex.Tests
{
    public class JsonToolsTests
    {
        public class Item
        {
            /// <summary>
            /// Nothing stays null and When is a fixed time, so every serializer output below is
            /// fully predictable.
            /// </summary>
            public string UserName { get; set; } = "u";
            public string Nothing { get; set; }
            public DateTime When { get; set; } = new DateTime(2024, 1, 2, 3, 4, 5);
        }

        [Fact]
        public void NewtonsoftSerializersFollowTheirSettings()
        {
            var item = new Item();
            // The default call lowercases names, keeps the null member and writes dates as
            // "yyyy-MM-dd HH:mm:ss".
            Assert.Equal("{\"username\":\"u\",\"nothing\":null,\"when\":\"2024-01-02 03:04:05\"}", UsKJSONTools.UsK_SerializeObject(item));
            // With the three flags set and a custom format, each name is lowercased and loses its
            // first character (UserName becomes sername), the null member is dropped, and the date
            // uses yyyyMMdd.
            Assert.Equal("{\"sername\":\"u\",\"hen\":\"20240102\"}", UsKJSONTools.UsK_SerializeObject(item, true, true, true, "yyyyMMdd"));
            Assert.Equal("{\"UserName\":\"u\",\"When\":\"2024-01-02 03:04:05\"}", UsKJSONTools.SerializeObjectV2(item));
            Assert.Equal("{\"username\":\"u\",\"when\":\"2024-01-02 03:04:05\"}", UsKJSONTools.SerializeObjectV3(item));
            // Passing false gives compact text with the original names, the null member and the
            // ISO date with a T. The no-argument call below instead indents by two spaces and
            // drops nulls.
            Assert.Equal("{\"UserName\":\"u\",\"Nothing\":null,\"When\":\"2024-01-02T03:04:05\"}", UsKJSONTools.SerializeObject(item, false));
            var indented = UsKJSONTools.SerializeObject(item);
            Assert.Contains("\n  \"UserName\": \"u\"", indented);
            Assert.DoesNotContain("Nothing", indented);
        }

        [Fact]
        public void NewtonsoftDeserializersReadBackAndAnswerNullForBadInput()
        {
            const string json = "{\"username\":\"u\",\"when\":\"2024-01-02 03:04:05\"}";
            // The lowercase keys still fill the PascalCase properties, and the "yyyy-MM-dd
            // HH:mm:ss" date is parsed back.
            Assert.Equal("u", UsKJSONTools.UsK_Deserialize<Item>(json).UserName);
            Assert.Equal(new DateTime(2024, 1, 2, 3, 4, 5), UsKJSONTools.DeserializeObject<Item>(json).When);
            // Empty and malformed text both give null instead of an exception.
            Assert.Null(UsKJSONTools.UsK_Deserialize<Item>(""));
            Assert.Null(UsKJSONTools.UsK_Deserialize<Item>("{broken"));
        }

        [Fact]
        public void JObjectGetValueIgnoresCase()
        {
            Assert.Equal("x", UsKJSONTools.UsK_JObject_GetValue("{\"Name\":\"x\"}", "name"));
            Assert.Null(UsKJSONTools.UsK_JObject_GetValue("{\"Name\":\"x\"}", "other"));
            Assert.Null(UsKJSONTools.UsK_JObject_GetValue("not json", "name"));
        }

        [Fact]
        public void NewtonsoftFormatHandlesEachType()
        {
            const string json = "{ \"a\": 1, \"b\": \"x y\" }";
            // Type 1 indents by two spaces, and carriage returns are removed so the check holds
            // with any newline style. Types 2 and 4 give compact text, type 3 gives compact text
            // with every quote backslash-escaped, and invalid JSON comes back unchanged.
            Assert.Equal("{\n  \"a\": 1,\n  \"b\": \"x y\"\n}", UsKJSONTools.UsK_JSON_Format(json, 1).Replace("\r", ""));
            Assert.Equal("{\"a\":1,\"b\":\"x y\"}", UsKJSONTools.UsK_JSON_Format(json, 2));
            Assert.Equal("{\\\"a\\\":1,\\\"b\\\":\\\"x y\\\"}", UsKJSONTools.UsK_JSON_Format(json, 3));
            Assert.Equal("{\"a\":1,\"b\":\"x y\"}", UsKJSONTools.UsK_JSON_Format(json, 4));
            Assert.Equal("{broken", UsKJSONTools.UsK_JSON_Format("{broken", 2));
        }

        [Fact]
        public void SystemTextJsonSerializersFollowTheirSettings()
        {
            var item = new Item();
            Assert.Equal("{\"UserName\":\"u\",\"When\":\"2024-01-02 03:04:05\"}", UsKJSONV2Tools.SerializeObjectV2(item));
            Assert.Equal("{\"username\":\"u\",\"when\":\"2024-01-02 03:04:05\"}", UsKJSONV2Tools.SerializeObjectV3(item));
            // Unlike the Newtonsoft call with the third flag true, this call passes false and
            // keeps the null member. The first-character cut and the date format still apply.
            Assert.Equal("{\"sername\":\"u\",\"othing\":null,\"hen\":\"20240102\"}",
                UsKJSONV2Tools.UsK_SerializeObject(item, true, true, false, "yyyyMMdd"));
            Assert.Contains("\n  \"UserName\": \"u\"", UsKJSONV2Tools.SerializeObject(item));
        }

        [Fact]
        public void SystemTextJsonDeserializesAndFormats()
        {
            // This deserializer is given the exact property casing.
            Assert.Equal("u", UsKJSONV2Tools.DeserializeObject<Item>("{\"UserName\":\"u\"}").UserName);
            const string json = "{ \"a\": 1, \"b\": \"x y\" }";
            Assert.Equal("{\n  \"a\": 1,\n  \"b\": \"x y\"\n}", UsKJSONV2Tools.UsK_JSON_Format(json, 1).Replace("\r", ""));
            Assert.Equal("{\"a\":1,\"b\":\"x y\"}", UsKJSONV2Tools.UsK_JSON_Format(json, 2));
            Assert.Equal("{broken", UsKJSONV2Tools.UsK_JSON_Format("{broken", 2));
        }
    }
}
