using System.ComponentModel;
using MELDADEX.APP.BO;
using MELDADEX.APP.DB;
using Xunit;

namespace MELDADEX.APP.Tests
{
    public class RoleTests
    {
        private static boSysAppRole Open(RootContext ctx)
        {
            boSysAppRole roles = new boSysAppRole(ctx);
            roles.Init(new[] { new recSysAppRole(7, "Sales") });
            roles.Load(0);
            return roles;
        }

        [Fact]
        public void SavesANewRoleUnderANewID()
        {
            RootContext ctx = Db.Context();
            boaSysAppRole app = Open(ctx)[0];

            borSysAppRole role = (borSysAppRole)((IBindingList)app.Roles).AddNew();
            role.Code = "MGR";
            role.Name = "Manager";
            role.Privileges = new[] { "12", "14.1" };
            role.Update();

            dorSysAppRole[] stored = doSysAppRole.Select(ctx.Database.DefaultScope, 0);
            Assert.Single(stored);
            Assert.Equal(role.ID, stored[0].ID);
            Assert.True(role.ID > 0);
            Assert.Equal(7, stored[0].AppID);
            Assert.Equal("MGR", stored[0].Code);
            Assert.Equal("12-14.1", stored[0].Privileges);
            Assert.True(role.RecordExists);
        }
    }
}
