// Stand-in for the company's SQL Server, written for this project's tests and local runs.
// Procedures on the <users> list: login and password change.

using System;
using System.Linq;
using System.Xml.Linq;

namespace DbStandIn
{
    public static partial class Procedures
    {
        /// <summary>
        /// spWebLoginUser(@Username, @Password [, @pin, @pin_domain]): name login ("name" or "name@domain",
        /// the domain is ignored) with password check, or PIN login (no @Username, @pin given, no password check).
        /// </summary>
        public static void spWebLoginUser(Call c)
        {
            string username = c.Str("@Username");
            string pin = c.Str("@pin");
            XElement user;
            if (!string.IsNullOrWhiteSpace(username))
            {
                string login = username.Split('@')[0].Trim();
                user = c.Store.Find("users", "login", login);
                if (user == null || user.Str("password") != (c.Str("@Password") ?? ""))
                {
                    c.Status(1, "Benutzername oder Passwort falsch.");
                    return;
                }
            }
            else if (!string.IsNullOrWhiteSpace(pin))
            {
                user = c.Store.Find("users", "pin", pin.Trim());
                if (user == null)
                {
                    c.Status(2, "PIN ungueltig.");
                    return;
                }
            }
            else
            {
                c.Status(3, "Kein Benutzername angegeben.");
                return;
            }

            int persnr = user.Int("persnr").Value;
            XElement deputy = c.Store.Find("users", "persnr", user.Int("deputy"));

            c.Set("@Personalnummer", persnr);
            c.Set("@Buchungsarten", user.Str("buchungsarten"));
            c.Set("@Name", user.Str("name"));
            foreach (string flag in new[] { "Kommen", "Pause", "Workflow", "Dienstgang", "KST", "BDE", "calendar",
                                            "calendar_pze", "calendar_bde", "fscontrol", "barcode", "workflow_version" })
                c.Set("@" + flag, user.Flag(flag.ToLowerInvariant()));
            c.Set("@team_leader", c.Store.Rows("users").Any(u => u.Int("leader") == persnr) ? 1 : 0);
            c.Set("@stellvertreter_aktiv", user.Flag("deputy_active"));
            c.Set("@stellvertreter_name", deputy?.Str("name"));
            c.Set("@checked_user", user.Str("checked_user") ?? "");
            c.Set("@reset_pw", user.Flag("reset_pw"));
            c.Status(0, "OK");
        }

        /// <summary>spWebUpdateUserPW(@Personalnummer, @NewPassword): sets the password and ends the initial-password state.</summary>
        public static void spWebUpdateUserPW(Call c)
        {
            string password = c.Str("@NewPassword");
            if (string.IsNullOrEmpty(password))
            {
                c.Status(1, "Das neue Passwort darf nicht leer sein.");
                return;
            }
            XElement user = User(c);
            if (user == null) return;
            user.Put("password", password).Put("reset_pw", 0);
            c.Status(0, "OK");
        }
    }
}
