/*
 * Drives actions through the context's proxy. The test action types count Close calls, echo their
 * inputs or leave a transaction open. The tests check that Get, Post and PostAsync run, that
 * aoSysInformation is refused for Select and Post, that each action is closed, and that an open
 * transaction is rolled back. Further tests post application and login data by key and parameter,
 * read the database date and check the server descriptor.
 */
using System;
using System.ComponentModel;
using MELDADEX.APP.BO;
using MELDADEX.APP.Common;
using MELDADEX.APP.DB;
using Xunit;

namespace MELDADEX.APP.Tests
{
    public class aoProbe : aoBase, IActionGet, IActionPost, IActionPostAsync
    {
        /// <summary>
        /// Counts Close calls. Because it is thread-static, each thread keeps its own count, so the
        /// test resets it on its own thread first.
        /// </summary>
        [ThreadStatic] public static int Closed;

        public aoProbe(ISessionContext ctx) : base(ctx) { }

        public object Get(string key, string param) { return key + "/" + param; }

        public object Post(object rec, string key, string param) { return rec; }

        public object PostAsync(object rec, object query, string param, IActionWorker worker)
        {
            // Reports 40 with param as the user state, then returns whether cancellation was
            // requested; the test reads this value to tell the calls apart.
            worker.ReportProgress(40, param);
            return worker.CancellationPending;
        }

        public override void Close() { Closed++; base.Close(); }
    }

    /// <summary>
    /// Writes a row in its own transaction and leaves it open.
    /// </summary>
    public class aoOpenTran : aoBase, IActionPost
    {
        public aoOpenTran(ISessionContext ctx) : base(ctx) { }

        public object Post(object rec, string key, string param)
        {
            // The transaction is never committed, so whether the row survives depends on what
            // happens when the action is closed.
            SqlDatabaseScope scope = BeginTran();
            DataAccess<doSysAppData>().Insert(scope, 1, (recSysAppData)rec);
            return null;
        }
    }

    public class ActionTests
    {
        [Fact]
        public void ProxyRunsActionsAndClosesThem()
        {
            RootContext ctx = Db.Context();
            aoProbe.Closed = 0;

            // The action echoes key and param joined by '/'.
            Assert.Equal("k/p", ctx.Proxy.Get(ctx, typeof(aoProbe), "k", "p"));

            recSysAppData rec = new recSysAppData { Data = "x" };
            recSysAppData posted = (recSysAppData)ctx.Proxy.Post(new BusinessContext(ctx), typeof(aoProbe), rec, null, null);
            // aoProbe.Post returns its argument, yet the result is a different instance with the
            // same data. The proxy therefore hands over a copy rather than the caller's object.
            Assert.NotSame(rec, posted);
            Assert.Equal("x", posted.Data);

            BackgroundWorker worker = new BackgroundWorker { WorkerReportsProgress = true, WorkerSupportsCancellation = true };
            int progress = 0;
            worker.ProgressChanged += (s, e) => progress = e.ProgressPercentage;
            // The first run sees no cancellation and returns false after reporting 40. After
            // CancelAsync the same worker makes it return true, and with a null worker the call
            // still runs and returns false.
            Assert.Equal(false, ctx.Proxy.PostAsync(ctx, typeof(aoProbe), null, null, "p", worker));
            Assert.Equal(40, progress);
            worker.CancelAsync();
            Assert.Equal(true, ctx.Proxy.PostAsync(ctx, typeof(aoProbe), null, null, "p", worker));
            Assert.Equal(false, ctx.Proxy.PostAsync(ctx, typeof(aoProbe), null, null, "p", null));

            // The five proxy calls above (one Get, one Post and three PostAsync) each closed their
            // action once.
            Assert.Equal(5, aoProbe.Closed);
        }

        [Fact]
        public void ATypeThatIsNoActionIsRefused()
        {
            RootContext ctx = Db.Context();

            // Select on aoSysInformation fails with the create-object text naming the type, and
            // Post fails with a message containing that name. A null type is rejected with
            // ArgumentNullException.
            Exception e = Assert.Throws<Exception>(() => ctx.Proxy.Select(ctx, typeof(aoSysInformation), null, null, null, null));
            Assert.Equal(ResAppText.Text("ERR_CREATE_OBJECT", typeof(aoSysInformation).FullName), e.Message);
            e = Assert.Throws<Exception>(() => ctx.Proxy.Post(ctx, typeof(aoSysInformation), new recSysAppData(), null, null));
            Assert.Contains(typeof(aoSysInformation).FullName, e.Message);
            Assert.Throws<ArgumentNullException>(() => ctx.Proxy.Get(ctx, null, null, null));
        }

        [Fact]
        public void ClosingAnActionRollsBackTheTransactionItLeftOpen()
        {
            RootContext ctx = Db.Context();

            ctx.Proxy.Post(ctx, typeof(aoOpenTran), new recSysAppData { Data = "lost" }, null, null);

            // The row written in the transaction the action left open is gone once the proxy has
            // closed the action.
            Assert.Empty(boSysAppData.List(ctx, 1));
        }

        [Fact]
        public void ApplicationDataPostsInsertDeleteAndArrays()
        {
            RootContext ctx = Db.Context();

            ctx.Proxy.Post(ctx, typeof(aoSysAppData), new recSysAppData { Style = 2, Data = "b" }, "9", "I");
            ctx.Proxy.Post(ctx, typeof(aoSysAppData), new[] { new recSysAppData { Style = 1, Data = "a" }, null, new recSysAppData { Style = 2, Data = "B" } }, "9", null);
            recSysAppData[] list = boSysAppData.List(ctx, 9);
            Assert.Equal(new[] { "a", "B" }, new[] { list[0].Data, list[1].Data });
            Assert.Equal(DataRecState.Unchanged, list[0].RecState);
            // Get by key returns the record with the lowest Style, here "a".
            Assert.Equal("a", new boSysAppData(ctx).Get(9).Data);

            // Parameter D deletes the record with the posted Style, so only Style 2 remains.
            ctx.Proxy.Post(ctx, typeof(aoSysAppData), new recSysAppData { Style = 1 }, "9", "D");
            Assert.Equal("B", boSysAppData.Get(ctx, 9).Data);
            Assert.Null(boSysAppData.Get(ctx, 10));
            Assert.Throws<ArgumentNullException>(() => boSysAppData.Update(ctx, 9, null));
        }

        [Fact]
        public void LoginDataIsKeyedByTwoIDs()
        {
            RootContext ctx = Db.Context();

            // The key 5:6 names two IDs, so rows under 5:7 stay separate from those under 5:6.
            ctx.Proxy.Post(ctx, typeof(aoSysLoginData), new recSysLoginData { Style = 1, Data = "x" }, "5:6", null);
            ctx.Proxy.Post(ctx, typeof(aoSysLoginData), new recSysLoginData { Style = 1, Data = "y" }, "5:7", null);
            recSysLoginData[] list = (recSysLoginData[])ctx.Proxy.Select(ctx, typeof(aoSysLoginData), null, null, "5:6", null);
            Assert.Equal("x", Assert.Single(list).Data);

            ctx.Proxy.Post(ctx, typeof(aoSysLoginData), new recSysLoginData { Style = 1 }, "5:6", "D");
            Assert.Empty((recSysLoginData[])ctx.Proxy.Select(ctx, typeof(aoSysLoginData), null, null, "5:6", null));

            // A key without the second ID is refused as an invalid request; a null key fails with
            // ArgumentNullException.
            Exception e = Assert.Throws<Exception>(() => ctx.Proxy.Select(ctx, typeof(aoSysLoginData), null, null, "5", null));
            Assert.Equal(ResAppText.Text("ERR_INVALID_REQUEST"), e.Message);
            Assert.Throws<ArgumentNullException>(() => ctx.Proxy.Select(ctx, typeof(aoSysLoginData), null, null, null, null));
        }

        [Fact]
        public void ServerDateComesFromTheDatabase()
        {
            RootContext ctx = Db.Context();

            DateTime now = SystemInfo.GetCurrentDateTime(ctx);
            // The database time only has to lie within five minutes of UTC now, and GetCurrentDate
            // returns its date part.
            Assert.InRange(now, DateTime.UtcNow.AddMinutes(-5), DateTime.UtcNow.AddMinutes(5));
            Assert.Equal(now.Date, SystemInfo.GetCurrentDate(ctx));
            // An unknown key for aoSysInformation yields null rather than an error.
            Assert.Null(ctx.Proxy.Get(ctx, typeof(aoSysInformation), "OTHER", null));
        }

        [Fact]
        public void ServerDescriptionHoldsNoLicenceAndASnapshotOfModules()
        {
            RootContext ctx = Db.Context(ContextTypeEnum.Server);
            new Builder().Build(ctx);

            ServerDescriptor server = new aoServerContex(ctx).Get();
            // Module 3 is added after Get and is missing from Modules, so the descriptor keeps the
            // list as it stood at Get. Modules 1 and 2 come from Build, and no licence is set.
            Builder.Add(ctx, new ModuleDescriptor(3, new Version(1, 0)));

            Assert.Same(ctx.Descriptor, server.Context);
            Assert.Null(server.License);
            Assert.Equal(new[] { 1, 2 }, Array.ConvertAll(server.Modules, m => m.Number));
        }
    }
}
