/*
 * Checks the Entity SQL text and parameters that EntityParamBuilder produces for single
 * conditions, for AND, OR and merged combinations, and for the pinyin-initial condition. Params
 * flattens a builder's parameters into "name=value" pairs joined by semicolons, so both the text
 * and the values compare as plain strings.
 */
using System;
using System.Linq;
using VALDETEC.Toolkit.Data;
using Xunit;

namespace VALDETEC.Toolkit.Tests
{
    public class QueryConditionTests
    {
        private static string Params(IParamBuilder builder)
        {
            return string.Join(";", EntityParamBuilder.GetParams(builder).Select(p => p.Name + "=" + p.Value));
        }

        [Fact]
        public void ConditionsJoinedWithAndGiveOneQueryWithAllParameters()
        {
            IParamBuilder builder = EntityParamBuilder.CreateParamBuilder(
                EntityParamBuilder.CreateEqualSql("Name", XmlDataType.String, "abc"),
                EntityParamBuilder.CreateSingleSql("Age", XmlDataType.Int, ">", 18),
                EntityParamBuilder.CreateBetweenSql("Score", XmlDataType.Int, 60, 90),
                EntityParamBuilder.CreateStartsWithSql("Code", XmlDataType.String, "01"));

            // The joiner adds one more pair of parentheses around each part: an equality already
            // reads (it.Name = @Name), while StartsWith comes without a pair of its own. BETWEEN
            // takes two parameters, the field name with the suffixes 1 and 2.
            Assert.Equal("((it.Name = @Name)) AND ((it.Age > @Age)) AND ((it.Score BETWEEN @Score1 AND @Score2))"
                + " AND (StartsWith(it.Code, @Code))", builder.Sql);
            Assert.Equal("Name=abc;Age=18;Score1=60;Score2=90;Code=01", Params(builder));
        }

        [Fact]
        public void ParameterNameMayDifferFromTheField()
        {
            // The third argument names the parameter, here p, while the field stays Name.
            IParamBuilder builder = EntityParamBuilder.CreateEqualSql("Name", XmlDataType.String, "p", "x");
            Assert.Equal("(it.Name = @p)", builder.Sql);
            Assert.Equal("p=x", Params(builder));
        }

        [Fact]
        public void OrJoiningSkipsEmptyBuilders()
        {
            IParamBuilder builder = EntityParamBuilder.CreateParamBuilderWithOr(
                EntityParamBuilder.Empty,
                EntityParamBuilder.CreateEqualSql("A", XmlDataType.Int, 1),
                null,
                EntityParamBuilder.CreateSql("B IS NULL"));

            // The Empty and null parts are dropped, and raw SQL from CreateSql gets no it. prefix.
            Assert.Equal("((it.A = @A)) OR (B IS NULL)", builder.Sql);
            Assert.Equal("A=1", Params(builder));
            Assert.True(EntityParamBuilder.IsEmpty(EntityParamBuilder.CreateParamBuilder(EntityParamBuilder.Empty, null)));
        }

        [Fact]
        public void OneBuilderIsReturnedAsItIs()
        {
            IParamBuilder single = EntityParamBuilder.CreateSql("X = 1");
            // With one part there is nothing to join, so AND and OR both return that builder
            // itself.
            Assert.Same(single, EntityParamBuilder.CreateParamBuilder(single));
            Assert.Same(single, EntityParamBuilder.CreateParamBuilderWithOr(single));
        }

        [Fact]
        public void MergeKeepsTheOnlyBuilderOrJoinsBoth()
        {
            IParamBuilder a = EntityParamBuilder.CreateEqualSql("A", XmlDataType.Int, 1);
            IParamBuilder b = EntityParamBuilder.CreateEqualSql("B", XmlDataType.Int, 2);

            // Null only when both sides are null; one non-null side comes back unchanged, and two
            // are joined with AND.
            Assert.Null(EntityParamBuilder.MergeQueryBuilder(null, null));
            Assert.Same(a, EntityParamBuilder.MergeQueryBuilder(a, null));
            Assert.Same(b, EntityParamBuilder.MergeQueryBuilder(null, b));
            IParamBuilder merged = EntityParamBuilder.MergeQueryBuilder(a, b);
            Assert.Equal("((it.A = @A)) AND ((it.B = @B))", merged.Sql);
            Assert.Equal("A=1;B=2", Params(merged));
        }

        [Fact]
        public void EmptyMeansNullTheEmptyBuilderOrNoSql()
        {
            Assert.True(EntityParamBuilder.IsEmpty(null));
            Assert.True(EntityParamBuilder.IsEmpty(EntityParamBuilder.Empty));
            Assert.False(EntityParamBuilder.IsEmpty(EntityParamBuilder.CreateSql("1 = 1")));
            // Empty SQL text is refused when the builder is created rather than giving an empty
            // builder.
            Assert.Throws<ArgumentException>(() => EntityParamBuilder.CreateSql(""));
        }

        [Fact]
        public void PinyinConditionMatchesInitialsInBothCasesOrTheHanziRanges()
        {
            IParamBuilder builder = EntityParamBuilder.CreatePyBuilder("Name", "zG");

            // For "zG" the letter z picks a character range for position 1 and g a range for
            // position 2. The typed initials are also matched as prefixes in lower and upper case,
            // as Name1 and Name2.
            Assert.Equal("(StartsWith(it.Name, @Name1)) OR (StartsWith(it.Name, @Name2)) OR "
                + "((Substring(it.Name, 1, 1) BETWEEN '匝' AND '座') AND (Substring(it.Name, 2, 1) BETWEEN '噶' AND '过'))",
                builder.Sql);
            Assert.Equal("Name1=zg;Name2=ZG", Params(builder));
        }

        [Fact]
        public void PinyinConditionTakesTheFirstRangeForANonLetter()
        {
            Assert.Contains("(Substring(it.Name, 1, 1) BETWEEN '啊' AND '澳')", EntityParamBuilder.CreatePyBuilder("Name", "1").Sql);
        }
    }
}
