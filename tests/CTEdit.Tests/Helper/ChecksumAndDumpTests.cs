using System.Collections.Generic;
using System.Xml;
using Ets.Plugin.Helper;
using Ets.Plugin.Helper.ChecksumUtils;
using Ets.Plugin.Helper.RcEditUnitTests;
using Xunit;

namespace CTEdit.Tests.Helper
{
    public class ChecksumAndDumpTests
    {
        [Checksum]
        public class Part
        {
            [Checksum] public int Size;
            [Checksum("Caption")] public string Title { get; set; }
            public string Note { get; set; }
        }

        // members are written as nested elements only when their declared type carries [Checksum]
        [Checksum]
        public class PartList : List<Part>
        {
        }

        public class Whole
        {
            [Checksum] public Part Main = new Part();
            [Checksum] public PartList Items = new PartList();
        }

        private static string Sum(Whole w)
        {
            return CreateChecksum.CreateStatic(new List<ObjectNamePair> { new ObjectNamePair(w, "Whole") });
        }

        [Fact]
        public void Checksum_ChangesOnlyWithCheckedMembers()
        {
            Whole w = new Whole();
            w.Main.Title = "A";
            w.Items.Add(new Part { Size = 1, Title = "x" });
            string first = Sum(w);

            w.Main.Note = "not part of the checksum";
            Assert.Equal(first, Sum(w));

            w.Items[0].Size = 2;
            string second = Sum(w);
            Assert.NotEqual(first, second);

            w.Main.Title = "B";
            Assert.NotEqual(second, Sum(w));
            Assert.Throws<System.ArgumentException>(() => CreateChecksum.CreateStatic(new List<ObjectNamePair>()));
        }

        [Dump]
        public class Node
        {
            public int Number;
            public string Text;
            public Node Next;
            public List<int> Values = new List<int> { 4, 5 };
        }

        [Fact]
        public void Dump_WritesMembersValuesAndRepeatedReferences()
        {
            Node a = new Node { Number = 7, Text = "seven" };
            Node b = new Node { Number = 8, Next = a };
            a.Next = b;   // cycle

            XmlDocument doc = new RecursiveDump().Dump(a, b);

            XmlElement first = (XmlElement)doc.SelectSingleNode("/Root/Element[1]");
            Assert.Equal("0", first.GetAttribute("Id"));
            Assert.Equal("7", first.SelectSingleNode("Number/@Value").Value);
            Assert.Equal("seven", first.SelectSingleNode("Text/@Value").Value);
            XmlElement next = (XmlElement)first.SelectSingleNode("Next");
            Assert.Equal("8", next.SelectSingleNode("Number/@Value").Value);
            Assert.Equal("0", next.SelectSingleNode("Next/@IdRef").Value);
            Assert.Equal("null", next.SelectSingleNode("Text/@Value").Value);
            Assert.Equal(2, first.SelectNodes("Values/Enumerable/Int32").Count);
            // the second object was already written inside the first: only referenced
            Assert.Equal(next.GetAttribute("Id"), ((XmlElement)doc.SelectSingleNode("/Root/Element[2]")).GetAttribute("IdRef"));
        }
    }
}
