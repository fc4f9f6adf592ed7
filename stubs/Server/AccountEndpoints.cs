// Stand-in for the vendor's REST service: sign-up, activation, login, profile, password change, feedback.
namespace DriveService;

public static class AccountEndpoints
{
    record SignUpRequest(string? Name, string? Email, string? Password);
    record CodeRequest(string? Code);
    record LoginRequest(string? Email, string? Password);
    record EmailRequest(string? Email);
    record ChangeRequest(string? Email, string? Code);
    record PasswordChange(string? Token, string? Email, string? Password);
    record UpdateUserRequest(string? Name, string? City, string? Country, string? Zip, string? LegalType,
        string? Address, string? Address2, string? RegistrationNumber, string? VatNumber);
    record FeedbackRequest(string? Title, string? Text, List<string>? Screenshots);

    const int MinPassword = 6;
    const string BadCode = "Verification code is not sent or invalid";

    public static void Map(RouteGroupBuilder open, RouteGroupBuilder auth, Store store)
    {
        open.MapPost("/user", async (HttpContext ctx) =>
        {
            var req = await Api.Body<SignUpRequest>(ctx);
            var errors = new Dictionary<string, string>();
            if (Api.Blank(req?.Name)) errors["name"] = "Name is required";
            var email = req?.Email?.Trim();
            if (Api.Blank(email) || !email!.Contains('@')) errors["email"] = "Enter a valid e-mail address";
            else if (store.UserByEmail(email) != null) errors["email"] = "A user with this e-mail already exists";
            if ((req?.Password?.Length ?? 0) < MinPassword) errors["password"] = $"Password must be at least {MinPassword} characters";
            if (errors.Count > 0) return Api.FailFields(400, errors);

            var user = new User { Name = req!.Name!.Trim(), Email = email!, Password = req.Password! };
            store.Users.Add(user);
            store.MakeCode(user.Email);
            return Api.Ok(new { user.Id });
        });

        open.MapPost("/user/{id}/activate", async (string id, HttpContext ctx) =>
        {
            var req = await Api.Body<CodeRequest>(ctx);
            var user = store.UserById(id);
            if (user == null) return Api.FailText(404, "User not found");
            if (user.IsActive) return Api.FailText(400, "User is already active");
            if (!store.UseCode(user.Email, req?.Code)) return Api.FailText(400, "Invalid activation code");
            user.IsActive = true;
            return Api.Ok();
        });

        open.MapPost("/user/{id}/resend-activation-code", (string id) =>
        {
            var user = store.UserById(id);
            if (user == null) return Api.Fail(404, "User not found");
            if (user.IsActive) return Api.Fail(400, "User is already active");
            store.MakeCode(user.Email);
            return Api.Ok();
        });

        // An inactive user logs in too (the app then asks for the activation code);
        // the token works once the account is active.
        open.MapPost("/login", async (HttpContext ctx) =>
        {
            var req = await Api.Body<LoginRequest>(ctx);
            var user = store.UserByEmail(req?.Email);
            if (user == null || user.Password != req!.Password) return Api.Fail(401, "Invalid e-mail or password");
            return Api.Ok(new { Token = store.Login(user), Profile = store.Profile(user) });
        });

        open.MapPost("/verification-code", async (HttpContext ctx) =>
        {
            var user = store.UserByEmail((await Api.Body<EmailRequest>(ctx))?.Email);
            if (user == null) return Api.Fail(404, "User not found");
            store.MakeCode(user.Email);
            return Api.Ok();
        });

        open.MapPost("/user/password-change-request", async (HttpContext ctx) =>
        {
            var req = await Api.Body<ChangeRequest>(ctx);
            var user = store.UserByEmail(req?.Email);
            if (user == null || !store.UseCode(user.Email, req!.Code)) return Api.Fail(400, BadCode);
            return Api.Ok(new { Token = store.MakeResetToken(user.Email) });
        });

        open.MapPost("/user/password-change", async (HttpContext ctx) =>
        {
            var req = await Api.Body<PasswordChange>(ctx);
            var user = store.UserByEmail(req?.Email);
            if ((req?.Password?.Length ?? 0) < MinPassword)
                return Api.Fail(400, $"Password must be at least {MinPassword} characters");
            if (user == null || !store.UseResetToken(req!.Token, user.Email)) return Api.Fail(400, "Cannot change a password");
            user.Password = req.Password!;
            return Api.Ok();
        });

        auth.MapGet("/user", (HttpContext ctx) => Api.Ok(new { Profile = store.Profile(ctx.Me()) }));

        auth.MapPut("/user", async (HttpContext ctx) =>
        {
            var req = await Api.Body<UpdateUserRequest>(ctx);
            if (req == null) return Api.Fail(400, "A profile is required");
            if (req.Name != null && Api.Blank(req.Name)) return Api.Fail(400, "Name is required");
            if (req.LegalType != null && req.LegalType is not ("I" or "C")) return Api.Fail(400, "Legal type must be I or C");
            if (!Api.Blank(req.Country) && (req.Country!.Trim().Length != 2 || !req.Country.Trim().All(char.IsAsciiLetter)))
                return Api.Fail(400, "Country must be a two-letter code");

            var u = ctx.Me();
            static string? Clean(string? s) => Api.Blank(s) ? null : s!.Trim();
            if (req.Name != null) u.Name = req.Name.Trim();
            if (req.LegalType != null) u.LegalType = req.LegalType;
            if (req.Country != null) u.Country = Clean(req.Country)?.ToUpperInvariant();
            if (req.City != null) u.City = Clean(req.City);
            if (req.Zip != null) u.Zip = Clean(req.Zip);
            if (req.Address != null) u.Address = Clean(req.Address);
            if (req.Address2 != null) u.Address2 = Clean(req.Address2);
            if (req.RegistrationNumber != null) u.RegistrationNumber = Clean(req.RegistrationNumber);
            if (req.VatNumber != null) u.VatNumber = Clean(req.VatNumber);
            return Api.Ok(new { Profile = store.Profile(u) });
        });

        auth.MapPost("/feedback", async (HttpContext ctx) =>
        {
            var req = await Api.Body<FeedbackRequest>(ctx);
            if (Api.Blank(req?.Title) || Api.Blank(req!.Text)) return Api.Fail(400, "Title and text are required");
            var shots = req.Screenshots ?? [];
            for (var i = 0; i < shots.Count; i++)
                if (!Convert.TryFromBase64String(shots[i], new byte[shots[i].Length], out _))
                    return Api.Fail(400, $"Screenshot {i + 1} is not base64");
            var feedback = new Feedback(Store.NewId("fb"), $"FB-{store.Feedback.Count + 1:D6}", ctx.Me().Id,
                req.Title!.Trim(), req.Text!.Trim(), shots.Count);
            store.Feedback.Add(feedback);
            return Api.Ok(new { feedback.Id, feedback.TrackingNumber });
        });
    }
}
