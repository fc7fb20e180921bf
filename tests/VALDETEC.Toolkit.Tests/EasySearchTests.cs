/*
 * Tests the easy-search helpers: EnumEntityEasySearch over two enums, the text parsers in
 * EasySearchUtil and StringUtil, and the conditions that CodeTableEntitySearch and
 * ClassicEntitySearch build for an id, name or pinyin search. Enum searches match a member by its
 * Description text, the initials of that text, its name or its number, depending on
 * UseOriginValue, and TopCount caps their results. The condition tests use FieldEasySearch, which
 * only supplies the CODE, NAME and optional pinyin fields. Its search and lookup members throw, so
 * the condition builders must not call them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using VALDETEC.Toolkit.Data;
using VALDETEC.Toolkit.Decoder;
using VALDETEC.Toolkit.Utility;
using Xunit;

namespace VALDETEC.Toolkit.Tests
{
    /// <summary>
    /// RedYellow has value 12, so a number search for 1 finds it along with Red.
    /// </summary>
    public enum EasySearchColor
    {
        [Description("红色")]
        Red = 1,

        [Description("黄色")]
        Yellow = 2,

        [Description("绿色")]
        Green = 3,

        [Description("红黄")]
        RedYellow = 12
    }

    /// <summary>
    /// There are no Description attributes, so only member names can match.
    /// </summary>
    public enum EasySearchPlainColor
    {
        Red,
        Yellow,
        RedYellow
    }

    public class EasySearchTests
    {
        /// <summary>
        /// Joins the ToString of each result. The expected texts show the description where a
        /// member has one and the name otherwise.
        /// </summary>
        private static string Names(IEnumerable items)
        {
            return string.Join(",", items.Cast<object>().Select(item => item.ToString()));
        }

        [Fact]
        public void EnumEasySearchFindsMembersByChineseTextAndPinyinInitials()
        {
            EnumEntityEasySearch search = new EnumEntityEasySearch(typeof(EasySearchColor));

            // A character finds the descriptions that start with it. HS finds the two whose
            // initials are H and S.
            Assert.Equal("红色,红黄", Names(search.FastSearch("红")));
            Assert.Equal("红色,黄色", Names(search.FastSearch("HS")));
        }

        /// <summary>
        /// With UseOriginValue true the input is matched against member names, so Gr finds Green
        /// and 1 finds nothing. With false it is matched against numbers as text, so 1 finds 1 and
        /// 12, and Gr finds nothing. Empty input lists every member in declaration order.
        /// </summary>
        [Theory]
        [InlineData(true, "Gr", "绿色")]
        [InlineData(false, "Gr", "")]
        [InlineData(false, "1", "红色,红黄")]
        [InlineData(true, "1", "")]
        [InlineData(true, "", "红色,黄色,绿色,红黄")]
        public void EnumEasySearchMatchesMemberNameOrValueByUseOriginValue(bool useOriginValue, string input, string expected)
        {
            EnumEntityEasySearch search = new EnumEntityEasySearch(typeof(EasySearchColor)) { UseOriginValue = useOriginValue };

            Assert.Equal(expected, Names(search.FastSearch(input)));
        }

        [Fact]
        public void EnumEasySearchReturnsAtMostTopCountMembers()
        {
            // TopCount 1 keeps only the first match, empty input included.
            EnumEntityEasySearch search = new EnumEntityEasySearch(typeof(EasySearchColor)) { TopCount = 1 };

            Assert.Equal("红色", Names(search.FastSearch("HS")));
            Assert.Equal("红色", Names(search.FastSearch("")));
        }

        [Fact]
        public void EnumEasySearchAlsoFindsMembersByPartOfANonChineseName()
        {
            EnumEntityEasySearch search = new EnumEntityEasySearch(typeof(EasySearchPlainColor));

            // "ed" sits inside Red and RedYellow, not at their start, yet both are found.
            Assert.Equal("Red,RedYellow", Names(search.FastSearch("ed")));
        }

        /// <summary>
        /// The key is a member name when UseOriginValue is true and a number when it is false.
        /// GetValue returns the same kind of value.
        /// </summary>
        [Theory]
        [InlineData(true, "Yellow", "Yellow")]
        [InlineData(false, 2, 2)]
        public void EnumEasySearchFindsMemberByKeyAndGivesItsValue(bool useOriginValue, object key, object expectedValue)
        {
            EnumEntityEasySearch search = new EnumEntityEasySearch(typeof(EasySearchColor)) { UseOriginValue = useOriginValue };

            object member = search.FindByKey(key);

            Assert.Equal(expectedValue, search.GetValue(member));
        }

        [Theory]
        [InlineData(true, "Purple")]
        [InlineData(false, 7)]
        [InlineData(true, null)]
        public void EnumEasySearchFindsNothingForUnknownOrNullKey(bool useOriginValue, object key)
        {
            EnumEntityEasySearch search = new EnumEntityEasySearch(typeof(EasySearchColor)) { UseOriginValue = useOriginValue };

            Assert.Null(search.FindByKey(key));
        }

        /// <summary>
        /// Text with Chinese characters is read as a name, letters alone as pinyin, and letters
        /// with a digit as an id.
        /// </summary>
        [Theory]
        [InlineData("北京", SearchField.Name)]
        [InlineData("bjS", SearchField.PY)]
        [InlineData("bj1", SearchField.Id)]
        public void ParseSearchValueTellsNameFromPinyinFromId(string value, SearchField expected)
        {
            Assert.Equal(expected, EasySearchUtil.ParseSearchValue(value));
        }

        /// <summary>
        /// Spaces and "!" are dropped, Latin letters and digits are kept upper-cased, and each
        /// Chinese character becomes its initial. Characters without an initial, and null, give
        /// nothing.
        /// </summary>
        [Theory]
        [InlineData("北京Beijing 2008年!", "BJBEIJING2008N")]
        [InlineData("啊座", "AZ")]
        [InlineData("亍€", "")]
        [InlineData(null, "")]
        public void GetPYGivesUpperCaseInitialsAndDropsWhatItCannotRead(string text, string expected)
        {
            Assert.Equal(expected, StringUtil.GetPY(text));
        }

        /// <summary>
        /// An easy search whose fields are CODE, NAME and, when given, a pinyin field.
        /// </summary>
        private sealed class FieldEasySearch : BaseEntityEasySearch
        {
            /// <summary>
            /// Null when no pinyin field is given, which makes the classic pinyin search fall back
            /// to conditions on the name.
            /// </summary>
            private readonly IFieldInfo fPyField;

            public FieldEasySearch(string pyField)
            {
                fPyField = pyField == null ? null : new DecoderFieldInfo(pyField);
            }

            public override IFieldInfo IdField => new DecoderFieldInfo("CODE");

            public override IFieldInfo NameField => new DecoderFieldInfo("NAME");

            public override IFieldInfo PyField => fPyField;

            protected override IList FastSearch(SearchField searchType, string value, int topCount, IEnumerable<RefEventArgs> argsList)
            {
                throw new NotSupportedException();
            }

            public override object GetValue(object item)
            {
                throw new NotSupportedException();
            }

            public override object FindByKey(object key)
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Id values match the start of the code, names match anywhere, and pinyin matches the
        /// start of its column, upper-cased for code tables. Code tables ignore the field passed in
        /// and use the search's own fields. Without a pinyin column, the classic search tests the
        /// name with the value in both cases. Empty values give no condition and no parameters.
        /// </summary>
        [Theory]
        [InlineData(false, SearchField.Id, "NAME_PY", "CODE", "11", "(it.CODE LIKE @CODE)", "11%")]
        [InlineData(false, SearchField.Name, "NAME_PY", "NAME", "京", "(it.NAME LIKE @NAME)", "%京%")]
        [InlineData(false, SearchField.PY, "NAME_PY", "NAME", "bj", "(it.NAME_PY LIKE @NAME_PY)", "bj%")]
        [InlineData(false, SearchField.PY, null, "NAME", "bj",
            "(StartsWith(it.NAME, @NAME1)) OR (StartsWith(it.NAME, @NAME2)) OR "
            + "((Substring(it.NAME, 1, 1) BETWEEN '芭' AND '怖') AND (Substring(it.NAME, 2, 1) BETWEEN '击' AND '骏'))", "bj,BJ")]
        [InlineData(true, SearchField.Id, "NAME_PY", "OTHER", "11", "(it.CODE LIKE @CODE)", "11%")]
        [InlineData(true, SearchField.Name, "NAME_PY", "OTHER", "京", "(it.NAME LIKE @NAME)", "%京%")]
        [InlineData(true, SearchField.PY, "NAME_PY", "OTHER", "bj", "(it.NAME_PY LIKE @NAME_PY)", "BJ%")]
        [InlineData(false, SearchField.Id, "NAME_PY", "CODE", "", "", "")]
        [InlineData(false, SearchField.PY, null, "NAME", "", "", "")]
        [InlineData(true, SearchField.Name, "NAME_PY", "NAME", "", "", "")]
        public void EntitySearchBuildsTheConditionOfItsSearchField(bool codeTable, SearchField searchType, string pyField,
            string fieldName, string value, string expectedSql, string expectedValues)
        {
            IEntitySearch search = codeTable ? CodeTableEntitySearch.Search : ClassicEntitySearch.Search;

            IParamBuilder builder = search.Search(new FieldEasySearch(pyField), searchType, new DecoderFieldInfo(fieldName), value);

            Assert.Equal(expectedSql, builder.Sql);
            // Parameter values are joined in order, so the fallback row gives bj, then BJ.
            Assert.Equal(expectedValues, string.Join(",", builder.Parameters.List.Select(item => item.FieldValue)));
        }
    }
}
