// Stand-in of the game's HTTP API server: the API paths, each computing its answer from the form and the state.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public partial class Server
    {
        static readonly string[] TokenPaths =
        {
            "/get_account_detail", "/login_telco_menu", "/update_name", "/get_login_reward", "/open_lucky_draw", "/revive",
            "/upload_score", "/get_leaderboard", "/get_gem_store", "/get_store_item_list", "/purchase_item", "/topup_gem", "/log_player_activity",
        };

        static readonly RSA Key = LoadKey();

        JObject Handle(string path, Dictionary<string, string> form)
        {
            string F(string key) => form.TryGetValue(key, out var v) ? v : null;
            var a = F("token") != null && accounts.TryGetValue(F("token"), out var found) ? Touch(found, form) : null;
            switch (path)
            {
                case "/get_game_info":
                    return Ok(GameInfo());
                case "/get_msisdn":
                    return Ok(new { msisdn = Msisdn });
                case "/check_subscription_status":
                    return Line() != null ? Ok(new { status = Line() }) : Error("401");
                case "/register_temp":
                    return Ok(AccountJson(Touch(NewAccount(null, null, StartGems, 0), form)));
                case "/login_telco":
                    return Line() == null ? Error("320") : Line() == "I" ? Error("310") : Ok(AccountJson(Touch(ByNumber(Msisdn) ?? NewAccount(null, Msisdn, StartGems, 0), form)));
                case "/subscribe_telco":
                    return Subscribe(a, form);
            }
            if (Array.IndexOf(TokenPaths, path) < 0)
            {
                return null;
            }
            if (a == null)
            {
                return Error("300");
            }
            int.TryParse(F("level"), out int level);
            switch (path)
            {
                case "/get_account_detail":
                    return Ok(AccountJson(a));
                case "/login_telco_menu":
                    if (Line() == null || Line() == "I")
                    {
                        return Error(Line() == null ? "320" : "310");
                    }
                    Link(a);
                    return Ok(AccountJson(a));
                case "/update_name":
                    string name = F("name")?.Trim();
                    if (string.IsNullOrEmpty(name))
                    {
                        return Error("350");
                    }
                    a.Name = name;
                    a.NameUpdated = true;
                    return Ok(AccountJson(a));
                case "/get_login_reward":
                    if (Clock() < a.NextFreeGem)
                    {
                        return Error("360", new { gem_balance = a.Gems });
                    }
                    a.Gems += LoginFreeGem;
                    a.NextFreeGem = Clock().AddSeconds(FreeGemSeconds);
                    return Ok(new { gem_balance = a.Gems });
                case "/open_lucky_draw":
                    return LuckyDraw(a, F("chest_id"));
                case "/revive":
                    if (a.Gems < ReviveGems(level))
                    {
                        return Error("341", new { gem_balance = a.Gems });
                    }
                    a.Gems -= ReviveGems(level);
                    return Ok(new { gem_balance = a.Gems });
                case "/upload_score":
                    return UploadScore(a, form);
                case "/get_leaderboard":
                    var rows = Board().Select((r, i) => new { user_id = r.id, total = r.total.ToString(), item_id = "1", name = r.name, rank = (i + 1).ToString(), is_me = r.account == a ? "Y" : "N" });
                    return Ok(new { leaderboard = rows.ToList(), my_data = MyScore(a) });
                case "/get_gem_store":
                    return Ok(new { user_data = new { gem_balance = a.Gems }, store = Gems.Select(GemJson).ToList() });
                case "/get_store_item_list":
                    return Ok(new { user_data = new { gem_balance = a.Gems }, store = Items.Select(p => ItemJson(p, a)).ToList() });
                case "/purchase_item":
                    var item = Items.FirstOrDefault(p => p.Id.ToString() == F("item_id"));
                    if (item == null)
                    {
                        return Error("343");
                    }
                    int cost = item.Cost * (a.Levels[item.Id] + 1);
                    if (a.Levels[item.Id] >= item.Limit || a.Gems < cost)
                    {
                        return Error(a.Levels[item.Id] >= item.Limit ? "342" : "341");
                    }
                    a.Gems -= cost;
                    a.Levels[item.Id]++;
                    return Ok(AccountJson(a));
                case "/topup_gem":
                    var gem = Gems.FirstOrDefault(g => g.StoreId == F("store_id") || g.Id.ToString() == F("store_id"));
                    if (gem == null)
                    {
                        return Error("343");
                    }
                    a.Gems += gem.TopUp;
                    return Ok(new { top_up = gem.TopUp.ToString(), gem_balance = a.Gems });
                default:
                    return Ok(null);
            }
        }

        string Line() => Msisdn != null && lines.TryGetValue(Msisdn, out var s) ? s : null;

        static Account Touch(Account a, Dictionary<string, string> form)
        {
            a.Country = form.TryGetValue("country", out var c) ? c : a.Country;
            a.Language = form.TryGetValue("language", out var l) ? l : a.Language;
            return a;
        }

        void Link(Account a)
        {
            var owner = ByNumber(Msisdn);
            if (owner != null && owner != a)
            {
                owner.Msisdn = null;
            }
            a.Msisdn = Msisdn;
        }

        JObject Subscribe(Account a, Dictionary<string, string> form)
        {
            if (string.IsNullOrEmpty(Msisdn))
            {
                return Error("310");
            }
            if (Line() == "A")
            {
                return Error("331");
            }
            a = a ?? ByNumber(Msisdn) ?? Touch(NewAccount(null, Msisdn, StartGems, 0), form);
            Link(a);
            lines[Msisdn] = "A";
            a.Credits++;
            return Ok(AccountJson(a));
        }

        JObject LuckyDraw(Account a, string chest)
        {
            if (Status(a) != "A")
            {
                return Error("330");
            }
            bool free = a.Credits > 0;
            if (!free && a.Gems < LuckyDrawGems)
            {
                return Error("341");
            }
            if (free)
            {
                a.Credits--;
            }
            else
            {
                a.Gems -= LuckyDrawGems;
            }
            int.TryParse(chest, out int chestId);
            var p = Prizes[((a.Draws++ + chestId) % Prizes.Length + Prizes.Length) % Prizes.Length];
            a.Gems += p.Gems;
            return Ok(new
            {
                prize = p.Id,
                name = p.Name,
                image = BaseUrl + "/img/prize_" + p.Id + ".png",
                gem_balance = a.Gems.ToString(),
                message = p.Message ?? "Congratulations! You won " + p.Name + ".",
                prizeName = p.Id == "0" ? "" : p.Name,
                prize_fulfillment_id = p.Fulfillment,
                credit_lucky_draw_balance = a.Credits,
            });
        }

        JObject UploadScore(Account a, Dictionary<string, string> form)
        {
            string code = Decrypt(form, "code");
            if (code == null || Decrypt(form, "s") == null || Decrypt(form, "v") == null || !code.StartsWith("hash=") || !code.Contains('&'))
            {
                return Error("370");
            }
            int amp = code.IndexOf('&');
            var fields = code.Substring(amp + 1).Split('&').Select(f => f.Split('=')).ToList();
            if (fields.Any(f => f.Length < 2) || Sha256(string.Concat(fields.Select(f => f[1]))) != code.Substring(5, amp - 5))
            {
                return Error("370");
            }
            if (!int.TryParse(fields.FirstOrDefault(f => f[0] == "score")?[1], out int score))
            {
                return Error("370");
            }
            if (score <= a.HighScore)
            {
                return Error("340", MyScore(a));
            }
            a.HighScore = score;
            return Ok(MyScore(a));
        }

        static string Decrypt(Dictionary<string, string> form, string key)
        {
            try
            {
                var bytes = Convert.FromBase64String(form[key].Replace(' ', '+'));
                return Encoding.UTF8.GetString(Key.Decrypt(bytes, RSAEncryptionPadding.Pkcs1));
            }
            catch (Exception)
            {
                return null;
            }
        }

        static string Sha256(string value) => Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(value))).ToLowerInvariant();

        static RSA LoadKey()
        {
            using (var reader = new StreamReader(typeof(Server).Assembly.GetManifestResourceStream("private.pem")))
            {
                var rsa = RSA.Create();
                rsa.ImportFromPem(reader.ReadToEnd());
                return rsa;
            }
        }
    }
}
