/*
 * Stores an application data record under key 42 through the static Update and reads it back with
 * both the instance and the static List; key 43 stays empty.
 */
using MELDADEX.APP.BO;
using MELDADEX.APP.DB;
using Xunit;

namespace MELDADEX.APP.Tests
{
    public class SessionTests
    {
        [Fact]
        public void OpensOnTheSchemaAndStoresApplicationData()
        {
            RootContext ctx = Db.Context();
            recSysAppData rec = new recSysAppData { Text = "t", Data = "d", Style = 3 };

            boSysAppData.Update(ctx, 42, rec);
            recSysAppData[] list = new boSysAppData(ctx).List(42);

            Assert.Single(list);
            Assert.Equal("d", list[0].Data);
            Assert.Equal(3, list[0].Style);
            Assert.Empty(boSysAppData.List(ctx, 43));
        }
    }
}
