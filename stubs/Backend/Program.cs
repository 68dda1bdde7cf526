// The stand-in for the app's server: `dotnet run --project stubs/Backend [--urls http://localhost:PORT]`.
await Backend.BackendServer.Create(args).RunAsync();
