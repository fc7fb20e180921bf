/*
 * Builds ten products in memory and wraps them in a paged virtual list of row views. It reads a
 * few rows, adds one, edits one through its view and removes one, then prints the added, modified
 * and deleted sets the list reports. MemoryProductProvider is the list's data source: Create hands
 * back the provider itself, and FetchData cuts one page out of the in-memory copy, printing each
 * fetch so page loading can be watched.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using VALDETEC.Toolkit.Data;

namespace VALDETEC.Toolkit.Example
{
    /// <summary>
    /// A row of the grid.
    /// </summary>
    public class Product
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public override string ToString()
        {
            return Id + " " + Name;
        }
    }

    /// <summary>
    /// Pages of products held in memory, as a program's data source would serve them.
    /// </summary>
    public class MemoryProductProvider : IPageDataProviderFactory<Product>
    {
        /// <summary>
        /// Snapshot taken at construction; later changes to the passed sequence are not seen.
        /// </summary>
        private readonly List<Product> fProducts;

        public MemoryProductProvider(IEnumerable<Product> products)
        {
            fProducts = products.ToList();
        }

        public int Count
        {
            get
            {
                return fProducts.Count;
            }
        }

        /// <summary>
        /// The param builder and sort descriptions are ignored, so pages always come back in
        /// construction order.
        /// </summary>
        public IPageDataProvider<Product> Create(IParamBuilder builder, SortDescriptionCollection sortDesc)
        {
            return this;
        }

        public Product[] FetchData(int pageIndex, int pageSize)
        {
            Console.WriteLine("  (fetching page {0})", pageIndex);
            // Page p of size s covers rows p*s to p*s+s-1; with 10 rows and size 4, page 2 holds
            // only rows 8 and 9, and a page past the end yields an empty array.
            return fProducts.Skip(pageIndex * pageSize).Take(pageSize).ToArray();
        }

        public Product CreateNewItem()
        {
            return new Product();
        }

        public int IndexOf(Product data)
        {
            // Product does not override Equals, so this finds the same instance rather than an
            // equal one, and returns -1 when absent.
            return fProducts.IndexOf(data);
        }
    }

    public static class Program
    {
        public static void Main()
        {
            var products = Enumerable.Range(1, 10).Select(i => new Product { Id = i, Name = "Product " + i });
            // at most 2 pages of 4 rows are kept in memory
            var list = new ObjectVirtualList<Product>(new MemoryProductProvider(products), 2, 4);
            list.Changed += (sender, e) => Console.WriteLine("  changed (list modified: {0})", e.IsModified);

            Console.WriteLine("{0} rows; rows 0, 5 and 9:", list.Count);
            // With 4 rows a page, rows 0, 5 and 9 lie in pages 0, 1 and 2.
            foreach (int index in new[] { 0, 5, 9 })
                Console.WriteLine("  [{0}] {1}", index, list[index].Data);

            Console.WriteLine("Add a new product:");
            list.Add(new Product { Id = 11, Name = "New product" });

            Console.WriteLine("Rename row 2 through its view:");
            BaseObjectView<Product> view = list[2];
            view.BeginEdit();
            view["Name"] = "Renamed product";
            view.EndEdit();

            Console.WriteLine("Remove row 4:");
            list.RemoveAt(4);

            Console.WriteLine("{0} rows now. Changes to save:", list.Count);
            IChangedData<Product> changes = list.CreateChangedData();
            Console.WriteLine("  added:    {0}", string.Join(", ", changes.AddedData));
            Console.WriteLine("  modified: {0}", string.Join(", ", changes.ModifiedData));
            Console.WriteLine("  deleted:  {0}", string.Join(", ", changes.DeletedData));
        }
    }
}
