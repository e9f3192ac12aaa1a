// Stand-in of the game's HTTP API server: the in-memory state (accounts, telco lines, store, game info, prizes, leaderboard).
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
    class Account
    {
        public int Id;
        public string Token, Name, Msisdn, Country = "MYS", Language = "ENG";
        public bool NameUpdated;
        public int Gems, HighScore, Credits = 1, Draws;
        public DateTime NextFreeGem;
        public readonly Dictionary<int, int> Levels = new Dictionary<int, int>();
    }

    class Product
    {
        public int Id, Cost, Limit;
        public string Category, Type, Name, Description;
    }

    class Gem
    {
        public int Id, TopUp;
        public string Name, Price, OriginalPrice, StoreId;
        public bool Promo;
    }

    class Prize
    {
        public string Id, Name, Message;
        public int Gems, Fulfillment;
    }

    public partial class Server
    {
        const int StartGems = 100, LoginFreeGem = 10, LuckyDrawGems = 10;

        readonly Dictionary<string, Account> accounts = new Dictionary<string, Account>();
        readonly Dictionary<string, string> lines = new Dictionary<string, string>();
        readonly List<(string name, int total)> seededScores = new List<(string, int)>();
        int nextId = 1001;

        static readonly Product[] Items =
        {
            new Product { Id = 1, Category = "ARMOR", Type = "HORSE", Name = "Horse Armour", Description = "Barding for a faster horse.", Cost = 30, Limit = 3 },
            new Product { Id = 2, Category = "ARMOR", Type = "ARMOR", Name = "Rider Armour", Description = "Plate for a sturdier rider.", Cost = 30, Limit = 3 },
            new Product { Id = 3, Category = "ARMOR", Type = "WEAPON", Name = "Knight Lance", Description = "A lance that hits harder.", Cost = 40, Limit = 3 },
            new Product { Id = 11, Category = "POTION", Type = "HEALTH_POTION", Name = "Health Potion", Description = "Health pick-ups also give speed.", Cost = 20, Limit = 1 },
            new Product { Id = 12, Category = "POTION", Type = "SHIELD_POTION", Name = "Shield Potion", Description = "The shield withstands 2 hits.", Cost = 25, Limit = 1 },
            new Product { Id = 13, Category = "POTION", Type = "SPEAR_POTION", Name = "Spear Potion", Description = "Spear potions last twice as long.", Cost = 25, Limit = 1 },
            new Product { Id = 14, Category = "POTION", Type = "RAINBOW_POTION", Name = "Rainbow Potion", Description = "+1% rainbow potion drops a level.", Cost = 15, Limit = 5 },
        };

        static readonly Gem[] Gems =
        {
            new Gem { Id = 1, Name = "Pouch of Gems", TopUp = 50, Price = "RM 1.90", StoreId = "gem_50" },
            new Gem { Id = 2, Name = "Bag of Gems", TopUp = 120, Price = "RM 3.90", StoreId = "gem_120" },
            new Gem { Id = 3, Name = "Chest of Gems", TopUp = 300, Price = "RM 7.90", OriginalPrice = "RM 9.90", StoreId = "gem_300", Promo = true },
        };

        static readonly Prize[] Prizes =
        {
            new Prize { Id = "0", Name = "Empty", Message = "The chest is empty. Better luck next time!" },
            new Prize { Id = "1", Name = "5 Gems", Gems = 5 },
            new Prize { Id = "2", Name = "20 Gems", Gems = 20 },
            new Prize { Id = "3", Name = "Telderia T-Shirt", Fulfillment = 1 },
            new Prize { Id = "4", Name = "50 Gems", Gems = 50 },
        };

        static readonly Dictionary<string, string> Messages = new Dictionary<string, string>
        {
            ["300"] = "Invalid session, please log in again.",
            ["310"] = "This number is not an active subscriber.",
            ["320"] = "This number is not known to the telco.",
            ["330"] = "Subscribe to open the lucky chest.",
            ["331"] = "You are already subscribed.",
            ["340"] = "Score is not higher than your high score.",
            ["341"] = "Insufficient gems.",
            ["342"] = "This item is sold out.",
            ["343"] = "Unknown product.",
            ["350"] = "Name cannot be empty.",
            ["360"] = "Free gems are not ready yet.",
            ["370"] = "Invalid Key",
            ["401"] = "New subscriber.",
        };

        static int ReviveGems(int level) => level <= 0 ? 5 : 5 + 5 * ((level - 1) / 4);

        void Seed()
        {
            lines["60123456789"] = "A";
            lines["60122222222"] = "I";
            var ali = NewAccount("Ali", "60123456789", 250, 1500, 101);
            ali.Levels[1] = 1;
            ali.Levels[2] = 1;
            ali.Levels[12] = 1;
            NewAccount("Siti", "60122222222", 40, 600, 102);
            string[] names = { "DragonSlayer", "ShadowKnight", "Arwen", "BlackLance", "IronMaiden", "Stormrider", "Nightmare", "Valkyrie", "GoblinBane", "Paladin", "RedBaron", "SirLancelot" };
            for (int i = 0; i < names.Length; i++)
            {
                seededScores.Add((names[i], 9800 - i * 700));
            }
        }

        Account NewAccount(string name, string msisdn, int gems, int highScore, int id = 0)
        {
            id = id > 0 ? id : nextId++;
            var a = new Account
            {
                Id = id,
                Token = msisdn != null && name != null ? "tok-" + msisdn : Guid.NewGuid().ToString("N"),
                Name = name ?? "Player" + id,
                NameUpdated = name != null,
                Msisdn = msisdn,
                Gems = gems,
                HighScore = highScore,
                NextFreeGem = Clock(),
            };
            foreach (var item in Items)
            {
                a.Levels[item.Id] = 0;
            }
            accounts[a.Token] = a;
            return a;
        }

        Account ByNumber(string msisdn) => accounts.Values.FirstOrDefault(a => a.Msisdn == msisdn);

        string Status(Account a) => a.Msisdn != null && lines.TryGetValue(a.Msisdn, out var s) ? s : "I";

        List<(string id, string name, int total, Account account)> Board()
        {
            var rows = seededScores.Select((s, i) => ("s" + (i + 1), s.name, s.total, (Account)null))
                .Concat(accounts.Values.Where(a => a.HighScore > 0).Select(a => (a.Id.ToString(), a.Name, a.HighScore, a)));
            return rows.OrderByDescending(r => r.Item3).ToList();
        }

        object MyScore(Account a)
        {
            int rank = Board().FindIndex(r => r.account == a);
            return new { name = a.Name, rank = rank < 0 ? "-" : (rank + 1).ToString(), total = a.HighScore.ToString(), item_id = 1 };
        }

        object ItemJson(Product p, Account a)
        {
            int level = a.Levels[p.Id];
            return new
            {
                id = p.Id,
                type = p.Type,
                category = p.Category,
                name = p.Name,
                cooldown = 0,
                cooldown_cost = "0",
                quantity_in_account = level,
                last_used = 0,
                is_promo = "N",
                description = p.Description,
                purchase_limit = p.Limit,
                gem_cost = (p.Cost * (level + 1)).ToString(),
                img_url = BaseUrl + "/img/item_" + p.Id + ".png",
                isAvailable = level < p.Limit,
            };
        }

        object AccountJson(Account a)
        {
            double wait = Math.Max(0, Math.Ceiling((a.NextFreeGem - Clock()).TotalSeconds));
            return new
            {
                user_id = a.Id,
                token = a.Token,
                name = a.Name,
                gem_balance = a.Gems,
                link_facebook = "N",
                link_google = "N",
                link_firebase = "N",
                link_telco = a.Msisdn != null ? "Y" : "N",
                name_updated = a.NameUpdated ? "Y" : "N",
                country = a.Country,
                language = a.Language,
                login_gem_timer = wait,
                login_free_gem = LoginFreeGem,
                account_item = Items.Select(p => ItemJson(p, a)).ToList(),
                telco_subscription = Status(a),
                referer_link = "",
                my_score = MyScore(a),
            };
        }

        object GameInfo()
        {
            object Ad(string image, string link, string action) => new { image = BaseUrl + "/img/" + image + ".png", link, action };
            var menu = new
            {
                popup = new[] { Ad("ad_popup_chest", "", "OpenLuckyChest") },
                slide = new[] { Ad("ad_slide_web", BaseUrl + "/web/promo", "OpenWeb"), Ad("ad_slide_shop", "", "OpenShop"), Ad("ad_slide_subscribe", "", "TriggerRegister") },
            };
            var board = new { popup = new object[0], slide = new[] { Ad("ad_board_prizes", BaseUrl + "/web/prizes", "OpenWeb") } };
            return new
            {
                title = "Telderia Knight Clash",
                appstore_android = BaseUrl + "/web/android",
                android_version = "1.0.0",
                appstore_ios = BaseUrl + "/web/ios",
                ios_version = "1.0.0",
                url_web = BaseUrl + "/web",
                url_feedback = BaseUrl + "/web/feedback",
                url_tnc = BaseUrl + "/web/tnc",
                url_help = BaseUrl + "/web/help",
                url_unsubscribe = BaseUrl + "/web/unsubscribe",
                ads = new { menu, leaderboard = board },
                message = Messages,
                level_setting = Enumerable.Range(0, 21).Select(l => new { stage_level = l.ToString(), retry_gem = ReviveGems(l).ToString() }).ToList(),
            };
        }

        object GemJson(Gem g) => new
        {
            id = g.Id,
            name = g.Name,
            description = g.TopUp + " gems",
            price = g.Price,
            top_up = g.TopUp.ToString(),
            telco_keyword = "GEM" + g.TopUp,
            store_id_google = g.StoreId,
            store_id_apple = g.StoreId,
            image_url = BaseUrl + "/img/gem_" + g.TopUp + ".png",
            original_price = g.OriginalPrice ?? g.Price,
            is_promo = g.Promo ? "Y" : "N",
            currency = "MYR",
        };
    }
}
