// Stand-in for the vendor's REST service: device kits and their orders, shipping, promo codes,
// routine packages with Stripe subscriptions, quants. No payment is taken: what is bought stays unpaid
// (a plan priced 0 is active at once), and the invoice / checkout links lead to a page that says so.
namespace DriveService;

public static class ShopEndpoints
{
    record KitLine(string? DeviceKitId, int Quantity, decimal? Price);
    record OrderRequest(string? Country, string? Address, string? Address2, string? City, string? Zip,
        string? Promocode, List<KitLine>? OrderDeviceKits);
    record PlanRequest(string? PlanId);
    record QuantityRequest(int Quantity);

    const int PaymentDays = 7;

    public static void Map(RouteGroupBuilder open, RouteGroupBuilder auth, Store store)
    {
        var cat = store.Catalogue;

        auth.MapGet("/product/device-kit", () => Api.Ok(new { Devices = cat.DeviceKits }));
        auth.MapGet("/product/shipping-price/{country}", (string country) => Api.Ok(new { Price = cat.ShippingTo(country) }));

        auth.MapGet("/product/promo-code/{code}", (string code) =>
            FindPromo(cat, code) is { } promo ? Api.Ok(promo) : Api.Fail(404, "Promo code not found"));

        auth.MapPost("/product/device-kit/order", async (HttpContext ctx) =>
        {
            var req = await Api.Body<OrderRequest>(ctx);
            var lines = req?.OrderDeviceKits ?? [];
            if (lines.Count == 0) return Api.Fail(400, "The order has no device kits");
            if (Api.Blank(req!.Country) || Api.Blank(req.City) || Api.Blank(req.Address) || Api.Blank(req.Zip))
                return Api.Fail(400, "Country, city, address and zip are required");
            if (cat.ShippingTo(req.Country) is not { } shipping)
                return Api.Fail(400, $"No shipping to {req.Country}");

            var items = new List<OrderItem>();
            foreach (var line in lines)
            {
                var kit = cat.DeviceKits.FirstOrDefault(k => k.Id == line.DeviceKitId);
                if (kit == null) return Api.Fail(404, $"Device kit {line.DeviceKitId} not found");
                if (line.Quantity < 1) return Api.Fail(400, "Quantity must be at least 1");
                items.Add(new OrderItem(kit.Id, line.Quantity, kit.Price)); // the catalogue's price, not the client's
            }
            var currencies = items.Select(i => cat.DeviceKits.First(k => k.Id == i.DeviceKitId).Currency).Distinct().ToList();
            if (currencies.Count > 1) return Api.Fail(400, "Device kits of one order must share a currency");

            PromoCode? promo = null;
            if (!Api.Blank(req.Promocode) && (promo = FindPromo(cat, req.Promocode!)) == null)
                return Api.Fail(400, "Promo code not found");

            var user = ctx.Me();
            var subtotal = items.Sum(i => i.Price * i.Quantity);
            var discount = promo?.AmountOff is { } off ? Math.Min(off, subtotal)
                : promo?.PercentOff is { } pct ? Api.Money(subtotal * pct / 100) : 0;
            var vat = store.VatRate(user);
            var tax = Api.Money((subtotal - discount) * vat / 100); // VAT on the goods, as the app shows it
            var id = Store.NewId("ord");
            var now = store.Now;
            var order = new Order
            {
                Id = id, Number = store.NextOrderNumber(), Items = items, Currency = currencies[0],
                Total = Api.Money(subtotal - discount + shipping + tax),
                TaxPercentage = vat, TaxAmount = tax, ShippingAmount = shipping,
                DiscountAmount = promo?.AmountOff != null ? discount : null,
                DiscountPercentage = promo?.AmountOff == null ? promo?.PercentOff : null,
                Promocode = promo?.Code,
                CreatedAt = now, DueDate = now + PaymentDays * 86400,
                ShippingAddress = new ShippingAddress(req.Country!.Trim().ToUpperInvariant(), req.City!.Trim(),
                    req.Address!.Trim(), Api.Blank(req.Address2) ? null : req.Address2!.Trim(), req.Zip!.Trim()),
                InvoiceUrl = ctx.Link($"pay/{id}"),
            };
            user.Orders.Add(order);
            return Api.Ok(order);
        });

        auth.MapGet("/user/device-kit-order", (HttpContext ctx) => Api.Ok(new { ctx.Me().Orders }));
        auth.MapGet("/user/device-kit-order/{id}", (string id, HttpContext ctx) =>
            ctx.Me().Orders.FirstOrDefault(o => o.Id == id) is { } order ? Api.Ok(order) : Api.Fail(404, "Order not found"));

        // ---- routine packages and subscriptions

        auth.MapGet("/product/routine-package", () => Api.Ok(new { Packages = cat.RoutinePackages }));
        auth.MapGet("/product/routine-package/{id}/subscription-plan", (string id) =>
            cat.RoutinePackages.Any(p => p.Id == id)
                ? Api.Ok(new { Plans = cat.PlansOf(id) })
                : Api.Fail(404, "Routine package not found"));

        auth.MapPost("/product/routine-package/{packageId}/subscription", async (string packageId, HttpContext ctx) =>
        {
            var req = await Api.Body<PlanRequest>(ctx);
            if (cat.RoutinePackages.All(p => p.Id != packageId)) return Api.Fail(404, "Routine package not found");
            var plan = cat.PlansOf(packageId).FirstOrDefault(p => p.Id == req?.PlanId);
            if (plan == null) return Api.Fail(404, "Plan not found for this package");
            var user = ctx.Me();
            var now = store.Now;
            if (user.Subscriptions.Any(s => s.PackageId == packageId && s.StatusAt(now) is 1 or 2))
                return Api.Fail(409, "There is already a subscription to this package");

            var start = DateTimeOffset.FromUnixTimeSeconds(now);
            var id = Store.NewId("sub");
            var free = plan.Price == 0;
            var sub = new Subscription
            {
                Id = id, PackageId = packageId, PlanId = plan.Id, CreatedAt = now,
                CurrentPeriodEnd = PeriodEnd(start, plan).ToUnixTimeSeconds(),
                Paid = free, Amount = plan.Price, Currency = plan.Currency,
                InvoiceUrl = free ? null : ctx.Link($"pay/{id}"),
                InvoiceDueDate = free ? null : now + PaymentDays * 86400,
            };
            user.Subscriptions.Insert(0, sub); // newest first, as the service lists them
            return Api.Ok(store.SubscriptionJson(sub));
        });

        auth.MapGet("/user/subscription", (HttpContext ctx) =>
            Api.Ok(new { Subscriptions = ctx.Me().Subscriptions.Select(store.SubscriptionJson).ToList() }));

        auth.MapGet("/user/subscription/{id}/details", (string id, HttpContext ctx) =>
            FindSub(ctx, id) is not { } s ? Api.Fail(404, "Subscription not found") : Api.Ok(new
            {
                s.CurrentPeriodEnd, s.CancelAtPeriodEnd, s.InvoiceUrl, s.InvoiceDueDate, s.CancelAt, s.CanceledAt,
            }));

        // Cancel at the end of the period, as Stripe does; restore takes the cancel back before then.
        auth.MapPut("/user/subscription/{id}/cancel", (string id, HttpContext ctx) =>
        {
            if (FindSub(ctx, id) is not { } s) return Api.Fail(404, "Subscription not found");
            if (s.CancelAtPeriodEnd || s.StatusAt(store.Now) is 3 or 4) return Api.Fail(400, "The subscription is already canceled");
            s.CancelAtPeriodEnd = true;
            s.CancelAt = s.CurrentPeriodEnd;
            s.CanceledAt = store.Now;
            return Api.Ok(store.SubscriptionJson(s));
        });

        auth.MapPut("/user/subscription/{id}/restore", (string id, HttpContext ctx) =>
        {
            if (FindSub(ctx, id) is not { } s) return Api.Fail(404, "Subscription not found");
            if (!s.CancelAtPeriodEnd || s.StatusAt(store.Now) is 3 or 4) return Api.Fail(400, "The subscription cannot be restored");
            s.CancelAtPeriodEnd = false;
            s.CancelAt = s.CanceledAt = null;
            return Api.Ok(store.SubscriptionJson(s));
        });

        // ---- quants

        auth.MapGet("/product/quants-package", () => Api.Ok(new { Packages = cat.QuantsPackages }));
        auth.MapGet("/product/quants-package-price", () => Api.Ok(new { Prices = cat.QuantsPrices }));
        auth.MapGet("/user/balance", (HttpContext ctx) => Api.Ok(new { ctx.Me().Balance }));

        // The id is a quants package's or a Stripe quants price's.
        auth.MapPost("/product/quants-package/{id}/order", async (string id, HttpContext ctx) =>
        {
            var quantity = (await Api.Body<QuantityRequest>(ctx))?.Quantity ?? 0;
            if (quantity < 1) return Api.Fail(400, "Quantity must be at least 1");
            var package = cat.QuantsPackages.FirstOrDefault(p => p.Id == id);
            var price = cat.QuantsPrices.FirstOrDefault(p => p.Id == id);
            if (package == null && price == null) return Api.Fail(404, "Quants package not found");
            var (amount, cost, currency) = package != null
                ? (package.Amount, package.Price, package.Currency)
                : (price!.Amount, price.Price, price.Currency);
            var order = new QuantsOrder(Store.NewId("qo"), id, quantity, amount * quantity, cost * quantity, currency, store.Now);
            ctx.Me().QuantsOrders.Add(order);
            return Api.Ok(new { Url = ctx.Link($"pay/{order.Id}") });
        });

        // The page behind invoice and checkout links (opened in a browser, no token).
        open.MapGet("/pay/{id}", (string id) =>
        {
            var line = store.Users.SelectMany(u =>
                u.Orders.Where(o => o.Id == id).Select(o => $"Order {o.Number}: {o.Total:F2} {o.Currency}")
                .Concat(u.Subscriptions.Where(s => s.Id == id).Select(s => $"Subscription {s.PackageId}/{s.PlanId}: {s.Amount:F2} {s.Currency}"))
                .Concat(u.QuantsOrders.Where(q => q.Id == id).Select(q => $"{q.Amount} quants: {q.Price:F2} {q.Currency}")))
                .FirstOrDefault();
            return line == null
                ? Results.NotFound()
                : Results.Content($"<html><body><h1>{line}</h1><p>Unpaid. This service takes no payments.</p></body></html>", "text/html");
        });
    }

    static PromoCode? FindPromo(Catalogue cat, string code) =>
        cat.PromoCodes.FirstOrDefault(p => string.Equals(p.Code, code.Trim(), StringComparison.OrdinalIgnoreCase));

    static Subscription? FindSub(HttpContext ctx, string id) => ctx.Me().Subscriptions.FirstOrDefault(s => s.Id == id);

    static DateTimeOffset PeriodEnd(DateTimeOffset start, StripePlan plan) => plan.RecurringInterval switch
    {
        "day" => start.AddDays(plan.RecurringIntervalCount),
        "week" => start.AddDays(7 * plan.RecurringIntervalCount),
        "year" => start.AddYears(plan.RecurringIntervalCount),
        _ => start.AddMonths(plan.RecurringIntervalCount),
    };
}
