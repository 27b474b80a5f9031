// Stand-in for the pawnshop's backend (start-up): a small in-memory replacement, not the real server.
//
// Start: dotnet run --project stubs/Server -- [--urls http://127.0.0.1:5080] [--seed seed.json]
//   Listens on 127.0.0.1 only (port 0 = any free port). The seed file defaults to seed.json beside
//   the program; --seed or the DRAROTOR_SEED variable name another one.
// The SMS that would carry a login code is written to this console: "SMS to +7XXXXXXXXXX: код NNNN".
//
// Admin (for a person at the console and for tests):
//   GET  /admin/settings   shows the settings
//   POST /admin/settings   changes them; every field is optional, e.g.
//        curl -X POST http://127.0.0.1:5080/admin/settings -H 'Content-Type: application/json' \
//             -d '{ "CanWork": false, "Message": "Технические работы", "MinVersion": "9.0" }'
//   Fields: CanWork, Message, MinVersion (every platform), MinVersionByPlatform ({"Android":"2.0"}),
//   CodeLifetimeSeconds, ResendIntervalSeconds, LoanProcessingSeconds, LoanDeliverySeconds, LoanLifetimeSeconds,
//   LoanPushWaitSeconds, LoanPushConfirmed.
//   POST /admin/partner         changes what the profile shows of a partner: { "Partner": "1000000001", "CustCoverAcc": 2750.25 }
//   POST /admin/actions         adds an offer, for everybody or (with "Partner") a partner's personal one
//   POST /admin/notifications   adds a push to a partner's history: { "Partner": "1000000001", "Caption": "...", "Message": "...", "Url": null }

Drarotor.Server.ServerHost.Build(args).Run();
