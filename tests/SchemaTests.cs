/*
 * Checks the per-context table schema cache and index loading. A builder is called only on a miss:
 * a built table is cached until Reset, while a null result is not kept. Indexes from the
 * MELDADEX_TableIndex table are attached to a view's table only once the view has a MaxRecords
 * cap.
 */
using System;
using MELDADEX.APP.BO;
using MELDADEX.APP.DB;
using Xunit;

namespace MELDADEX.APP.Tests
{
    public class SchemaTests
    {
        [Fact]
        public void SchemasAreBuiltOnAMissAndCached()
        {
            RootContext ctx = Db.Context();
            int built = 0;
            // Counts builder calls and returns null for "NONE", so the expected 3 is one build for
            // T and two for NONE, whose null result is never cached.
            rrTableBuilder builder = key => { built++; return (key == "NONE") ? null : TableSchema.Blank(key, "ID", null); };

            rrTable table = ctx.TableSchema.Get("T", builder);
            Assert.Same(table, ctx.TableSchema.Get("T", builder));
            Assert.Same(table, ctx.TableSchema.Get("T"));
            ctx.TableSchema.Get("NONE", builder);
            ctx.TableSchema.Get("NONE", builder);
            Assert.Equal(3, built);

            ctx.TableSchema.Reset("T");
            // After Reset a null builder finds nothing; the two-argument builder also receives the
            // context.
            Assert.Null(ctx.TableSchema.Get("T", (rrTableBuilder)null));
            Assert.Same(table, ctx.TableSchema.Get("T", (key, c) => (c == ctx) ? table : null));
        }

        [Fact]
        public void ACappedViewEnablesTheTablesIndexes()
        {
            RootContext ctx = Db.Context();
            foreach (object[] row in new[] { new object[] { 1, "PK", "ID" }, new object[] { 2, "IX_Code", "Code" } })
                ctx.Database.DefaultScope.Execute("INSERT INTO MELDADEX_TableIndex (TableName, ID, Name, ColumnName) VALUES (@p0, @p1, @p2, @p3)", "MELDADEX_ApplicationRole", row[0], row[1], row[2]);

            boSysAppRole roles = new boSysAppRole(ctx);
            roles.Prepare();
            // Without MaxRecords, Prepare leaves the indexes off.
            Assert.False(roles.View.Table.HasIndexes);

            roles.View.MaxRecords = 50;
            roles.Prepare();
            rrTableIndex[] indexes = roles.View.Table.Indexes;
            Assert.Equal(new[] { "PK", "IX_Code" }, Array.ConvertAll(indexes, i => i.Name));
            Assert.Equal(new[] { true, false }, Array.ConvertAll(indexes, i => i.Primary));
            Assert.Equal("Code", indexes[1].Column);

            // A repeat Prepare keeps two indexes rather than adding them again.
            roles.Prepare();
            Assert.Equal(2, roles.View.Table.Indexes.Length);
            Assert.Empty(ctx.TableSchema.Indexes("MELDADEX_LoginRole"));
            Assert.Throws<ArgumentNullException>(() => ctx.TableSchema.EnableIndexes(null));
        }
    }
}
