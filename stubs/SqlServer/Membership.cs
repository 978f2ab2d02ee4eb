/*
 * Emulates the membership stored procedures on SQLite. Rpc looks the procedure name up in Procs,
 * and each handler receives the Session and the call's parameters by case-insensitive name,
 * returns the procedure's return code and sends any result rows through Session.Query. User finds
 * the member and leaves its id in the dictionary under "id", so later statements bind it as @id.
 */
using Microsoft.Data.Sqlite;
using P = System.Collections.Generic.Dictionary<string, object>;

// The ASP.NET membership procedures that Mono's SqlMembershipProvider calls for
// create user, sign in, get user and change password (return codes as in aspnet_regsql).
static class Membership
{
    const string Never = "1754-01-01 00:00:00.000";

    public static void Init(SqliteConnection db) => Sql.Exec(db, @"
CREATE TABLE IF NOT EXISTS aspnet_Applications(ApplicationId uniqueidentifier PRIMARY KEY, ApplicationName nvarchar(256) NOT NULL,
 LoweredApplicationName nvarchar(256) NOT NULL UNIQUE, Description nvarchar(256));
CREATE TABLE IF NOT EXISTS aspnet_Users(UserId uniqueidentifier PRIMARY KEY, ApplicationId uniqueidentifier NOT NULL,
 UserName nvarchar(256) NOT NULL, LoweredUserName nvarchar(256) NOT NULL, MobileAlias nvarchar(16), IsAnonymous bit NOT NULL DEFAULT 0,
 LastActivityDate datetime NOT NULL, UNIQUE(ApplicationId, LoweredUserName));
CREATE TABLE IF NOT EXISTS aspnet_Membership(UserId uniqueidentifier PRIMARY KEY, ApplicationId uniqueidentifier NOT NULL,
 Password nvarchar(128) NOT NULL, PasswordFormat int NOT NULL, PasswordSalt nvarchar(128) NOT NULL, Email nvarchar(256),
 LoweredEmail nvarchar(256), PasswordQuestion nvarchar(256), PasswordAnswer nvarchar(128), IsApproved bit NOT NULL,
 IsLockedOut bit NOT NULL, CreateDate datetime NOT NULL, LastLoginDate datetime NOT NULL, LastPasswordChangedDate datetime NOT NULL,
 LastLockoutDate datetime NOT NULL, FailedPasswordAttemptCount int NOT NULL, FailedPasswordAttemptWindowStart datetime NOT NULL,
 FailedPasswordAnswerAttemptCount int NOT NULL, FailedPasswordAnswerAttemptWindowStart datetime NOT NULL, Comment ntext);");

    /// <summary>
    /// aspnet_CheckSchemaVersion always returns 0 here, whereas the real procedure returns 1 when
    /// the requested feature version is missing from aspnet_SchemaVersions; any procedure not in
    /// this table gets error 2812 from Rpc.
    /// </summary>
    public static readonly Dictionary<string, Func<Session, P, int>> Procs = new(StringComparer.OrdinalIgnoreCase)
    {
        ["aspnet_CheckSchemaVersion"] = (s, p) => 0,
        ["aspnet_Membership_CreateUser"] = CreateUser,
        ["aspnet_Membership_GetUserByName"] = GetUserByName,
        ["aspnet_Membership_GetPasswordWithFormat"] = GetPasswordWithFormat,
        ["aspnet_Membership_UpdateUserInfo"] = UpdateUserInfo,
        ["aspnet_Membership_SetPassword"] = SetPassword,
    };

    static bool On(object o) => Tds.Norm(Tds.Bit, o) is true;
    static string Low(object o) => (o as string)?.ToLowerInvariant();

    // looks the user up by @ApplicationName/@UserName, leaves its id in @id
    static object[] User(Session s, P p, string cols = "")
    {
        p["la"] = Low(p["ApplicationName"]);
        p["lu"] = Low(p["UserName"]);
        var r = s.Row1("SELECT u.UserId" + cols + @" FROM aspnet_Applications a JOIN aspnet_Users u ON u.ApplicationId=a.ApplicationId
 JOIN aspnet_Membership m ON m.UserId=u.UserId WHERE a.LoweredApplicationName=@la AND u.LoweredUserName=@lu", p);
        if (r != null) p["id"] = r[0];
        return r;
    }

    static int CreateUser(Session s, P p)
    {
        p["la"] = Low(p["ApplicationName"]);
        p["lu"] = Low(p["UserName"]);
        p["le"] = Low(p["Email"]);
        p["never"] = Never;
        var app = s.Scalar("SELECT ApplicationId FROM aspnet_Applications WHERE LoweredApplicationName=@la", p);
        if (app == null)
            s.Exec("INSERT INTO aspnet_Applications(ApplicationId,ApplicationName,LoweredApplicationName) VALUES(@app,@ApplicationName,@la)",
                p.With("app", app = Guid.NewGuid().ToString()));
        p["app"] = app;
        if (s.Scalar("SELECT 1 FROM aspnet_Users WHERE ApplicationId=@app AND LoweredUserName=@lu", p) != null) return 6;
        if (p.GetValueOrDefault("UserId") == null) p["UserId"] = Guid.NewGuid().ToString();
        else if (s.Scalar("SELECT 1 FROM aspnet_Users WHERE UserId=@UserId", p) != null) return 10;
        if (On(p["UniqueEmail"]) && s.Scalar("SELECT 1 FROM aspnet_Membership WHERE ApplicationId=@app AND LoweredEmail=@le", p) != null) return 7;
        s.Exec("SAVEPOINT cu", p);
        try
        {
            s.Exec(@"INSERT INTO aspnet_Users(UserId,ApplicationId,UserName,LoweredUserName,LastActivityDate) VALUES(@UserId,@app,@UserName,@lu,@CreateDate);
INSERT INTO aspnet_Membership(UserId,ApplicationId,Password,PasswordFormat,PasswordSalt,Email,LoweredEmail,PasswordQuestion,PasswordAnswer,
 IsApproved,IsLockedOut,CreateDate,LastLoginDate,LastPasswordChangedDate,LastLockoutDate,FailedPasswordAttemptCount,
 FailedPasswordAttemptWindowStart,FailedPasswordAnswerAttemptCount,FailedPasswordAnswerAttemptWindowStart)
VALUES(@UserId,@app,@Password,@PasswordFormat,@PasswordSalt,@Email,@le,@PasswordQuestion,@PasswordAnswer,
 @IsApproved,0,@CreateDate,@CreateDate,@CreateDate,@never,0,@never,0,@never)", p);
        }
        catch (Exception) { s.Exec("ROLLBACK TO cu", p); throw; }
        finally { s.Exec("RELEASE cu", p); }
        return 0;
    }

    static int GetUserByName(Session s, P p)
    {
        if (User(s, p) == null) return -1;
        if (On(p["UpdateLastActivity"])) s.Exec("UPDATE aspnet_Users SET LastActivityDate=@CurrentTimeUtc WHERE UserId=@id", p);
        s.Query(@"SELECT m.Email,m.PasswordQuestion,m.Comment,m.IsApproved,m.CreateDate,m.LastLoginDate,u.LastActivityDate,
 m.LastPasswordChangedDate,u.UserId,m.IsLockedOut,m.LastLockoutDate FROM aspnet_Users u JOIN aspnet_Membership m ON m.UserId=u.UserId
 WHERE u.UserId=@id", p);
        return 0;
    }

    static int GetPasswordWithFormat(Session s, P p)
    {
        var u = User(s, p, ",m.IsLockedOut");
        if (u == null) return 1;
        if (On(u[1])) return 99;
        s.Query(@"SELECT m.Password,m.PasswordFormat,m.PasswordSalt,m.FailedPasswordAttemptCount,m.FailedPasswordAnswerAttemptCount,
 m.IsApproved,m.LastLoginDate,u.LastActivityDate FROM aspnet_Users u JOIN aspnet_Membership m ON m.UserId=u.UserId WHERE u.UserId=@id", p);
        if (On(p["UpdateLastLoginActivityDate"]))
            s.Exec(@"UPDATE aspnet_Membership SET LastLoginDate=@CurrentTimeUtc WHERE UserId=@id AND IsApproved=1;
UPDATE aspnet_Users SET LastActivityDate=@CurrentTimeUtc WHERE UserId=@id", p);
        return 0;
    }

    // counts wrong passwords within @PasswordAttemptWindow minutes, locking out at @MaxInvalidPasswordAttempts
    static int UpdateUserInfo(Session s, P p)
    {
        var u = User(s, p, ",m.IsLockedOut,m.FailedPasswordAttemptCount,m.FailedPasswordAttemptWindowStart");
        if (u == null) return 1;
        if (On(u[1])) return 2;
        p["never"] = Never;
        if (On(p["IsPasswordCorrect"]))
        {
            s.Exec(@"UPDATE aspnet_Membership SET FailedPasswordAttemptCount=0,FailedPasswordAttemptWindowStart=@never,
 FailedPasswordAnswerAttemptCount=0,FailedPasswordAnswerAttemptWindowStart=@never WHERE UserId=@id", p);
            if (On(p["UpdateLastLoginActivityDate"]))
                s.Exec(@"UPDATE aspnet_Membership SET LastLoginDate=@LastLoginDate WHERE UserId=@id;
UPDATE aspnet_Users SET LastActivityDate=@LastActivityDate WHERE UserId=@id", p);
            return 0;
        }
        var now = Tds.Norm(Tds.Dt, p["CurrentTimeUtc"]) as DateTime? ?? DateTime.UtcNow;
        var start = Tds.Norm(Tds.Dt, u[3]) as DateTime? ?? DateTime.MinValue;
        long n = Convert.ToInt64(u[2]) + 1;
        if (now > start.AddMinutes(Convert.ToInt32(p["PasswordAttemptWindow"]))) (n, p["ws"]) = (1, Tds.Fmt(now));
        else p["ws"] = u[3];
        p["n"] = n;
        p["lock"] = n >= Convert.ToInt64(p["MaxInvalidPasswordAttempts"]) ? 1L : 0L;
        s.Exec(@"UPDATE aspnet_Membership SET FailedPasswordAttemptCount=@n,FailedPasswordAttemptWindowStart=@ws,IsLockedOut=@lock,
 LastLockoutDate=CASE WHEN @lock=1 THEN @CurrentTimeUtc ELSE LastLockoutDate END WHERE UserId=@id", p);
        return 0;
    }

    static int SetPassword(Session s, P p)
    {
        if (User(s, p) == null) return 1;
        s.Exec(@"UPDATE aspnet_Membership SET Password=@NewPassword,PasswordFormat=@PasswordFormat,PasswordSalt=@PasswordSalt,
 LastPasswordChangedDate=@CurrentTimeUtc WHERE UserId=@id", p);
        return 0;
    }

    static P With(this P p, string k, object v) { p[k] = v; return p; }
}
