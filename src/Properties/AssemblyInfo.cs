using System.Runtime.CompilerServices;

// 检索方式（ClassicEntitySearch等）是内部类，测试通过IEntitySearch使用它们
[assembly: InternalsVisibleTo("VALDETEC.Toolkit.Tests")]
