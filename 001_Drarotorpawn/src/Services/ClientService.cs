/*
 * Wraps each call the mobile app makes to its back-end API in static methods, and keeps the
 * results in one shared static CurrentData object. Initialize must run first. It builds Data with
 * the device id, version, platform, push token and any saved client token, and nearly every
 * request reads those values. Each public static method creates a fresh ClientService, calls a
 * private instance method that builds a JSON request through RestSharp or a raw HttpClient, then
 * stores or returns the result. Most wrappers raise a loading flag on Data, clear it when done,
 * and turn exceptions into null, false or an empty value; a few rethrow.
 */
using Newtonsoft.Json;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using drarotor.pawn.Classes;
using drarotor.pawn.Dto;
using drarotor.pawn.Dto.ApiModels.Promos;
using drarotor.pawn.Dto.ApiModels.WireBank;
using drarotor.pawn.Dto.Loans;
using drarotor.pawn.Dto.Mobile;
using drarotor.pawn.Dto.MobileId;
using drarotor.pawn.Dto.Partner;
using drarotor.pawn.Dto.PartnerLoanRequest;
using drarotor.pawn.Dto.Sap;
using drarotor.pawn.Dto.Tickets;
using drarotor.pawn.ViewModels;
using drarotor.pawn.ViewModels.Loans;
using JsonSerializer = System.Text.Json.JsonSerializer;

namespace drarotor.pawn.Services
{
    /// <summary>
    /// Instances hold only the base URL and carry nothing from one call to the next. All shared
    /// state lives in the static members, so every public method can safely create its own
    /// instance.
    /// </summary>
    public class ClientService
    {
        /// <summary>
        /// Evaluated once for each new instance, so the next call sees a changed DRAROTOR_API_URL.
        /// The value always ends in a slash, which the HttpClient methods need because they append
        /// paths such as "user/GetTicket" directly.
        /// </summary>
        private string _baseUrl = _getBaseUrl();

        public static bool CameFromNotification = false;
        /// <summary>
        /// Replaced as a whole by _initialize on start, logout and account deletion. Wrappers copy
        /// the reference into tempdata first, so a load that outlives such a replacement writes
        /// into the old object.
        /// </summary>
        public static CurrentData Data { get; private set; }

        /// <summary>
        /// Raised by GetAllData only after its loop has collected all five parallel loads. Being
        /// static, handlers stay attached until they are removed.
        /// </summary>
        public static event Action DataLoaded;


        /// <summary>
        /// Returns the push token only when running on Android, otherwise an empty string. Together
        /// with _getIOSPushToken, at most one of AndroidKey and AppleKey carries the token on any
        /// request.
        /// </summary>
        private string _getAndroidPushToken()
        {
            if (Device.RuntimePlatform == Device.Android)
                return Data.PushToken;

            return "";
        }

        /// <summary>
        /// Mirror of _getAndroidPushToken for iOS. On any platform other than Android or iOS, both
        /// keys go out empty.
        /// </summary>
        private string _getIOSPushToken()
        {
            if (Device.RuntimePlatform == Device.iOS)
                return Data.PushToken;

            return "";
        }

        /// <summary>
        /// Picks the API root. An environment override wins; otherwise the build type decides.
        /// </summary>
        private static string _getBaseUrl()
        {
            // An override is normalised to exactly one trailing slash, so "…/api//" becomes
            // "…/api/" and resource paths can be appended directly.
            string apiUrl = Environment.GetEnvironmentVariable("DRAROTOR_API_URL");
            if (!string.IsNullOrEmpty(apiUrl))
                return apiUrl.TrimEnd('/') + "/";

            // Each listed BuildType maps to its own root. Any value not named here falls through
            // to the default branch.
            switch (Config.BuildType)
            {
                case BuildTypeEnum.Debug:
                    {
                        return "http://10.0.2.2:5000/";
                    }
                case BuildTypeEnum.PredRelease:
                    {
                        return "https://api-test.pawnshop.example/";
                    }
                case BuildTypeEnum.Release:
                    return "https://api.pawnshop.example/";

                default:
                    return "http://10.0.2.2:63650/";
            }
        }

        /// <summary>
        /// A new RestClient is made for every request. Timeout is in milliseconds, so 1000 * 300
        /// gives 300000 ms, five minutes. It applies to every RestSharp call in this class,
        /// including the PDF downloads.
        /// </summary>
        private RestClient _getRestClient()
        {
            return new RestClient(_baseUrl) { Timeout = 1000 * 300 };
        }

        /// <summary>
        /// Fetches client and company in one round trip. GetClient and Auth both use it and check
        /// client.IsOk before storing either value.
        /// </summary>
        private async Task<(ClientView, CompanyView)> _getInitializeData()
        {
			var restClient = _getRestClient();
			var request = new RestRequest("user/GetInitializeData");

			// The usual authenticated envelope: device id, session token and the platform's push
			// key. Reading Token.Value throws when no token is set; the public wrappers catch
			// that.
			var query = new DataRequest
			{
				DeviceId = Data.DeviceId,
				Token = Data.Token.Value,
				AndroidKey = _getAndroidPushToken(),
				AppleKey = _getIOSPushToken(),
				SkipCover = true
			};

			request.AddJsonBody(query);

			var result = await restClient.PostAsync<PawnInitializeData>(request);

            // Each half of the tuple is null when the server omits that part, and both halves are
            // null when the whole response is null.
            if (result != null)
            {
                return (
                    result.Client == null ? null : new ClientView(result.Client),
                    result.Company == null ? null : new CompanyView(result.Company));
            }
            else
                return (null, null);
        }

		/// <summary>
		/// Posts the account deletion with the partner code and free-text reason. DeleteUser
		/// handles the session reset when the server reports success.
		/// </summary>
		private async Task<BaseResult> _deleteUser(string partnerCode, string reason)
        {
			var restClient = _getRestClient();

			var request = new RestRequest("user/DeleteUser");
			var query = new DeleteUserRequest
			{
				DeviceId = Data.DeviceId,
                Token = Data.Token.Value,
				AndroidKey = _getAndroidPushToken(),
				AppleKey = _getIOSPushToken(),
                Partner = partnerCode,
                Reason = reason
			};

			request.AddJsonBody(query);

			return await restClient.PostAsync<BaseResult>(request);
		}

		/// <summary>
		/// Loads ticket info items for one secNum and ranl pair.
		/// </summary>
		private async Task<ObservableCollection<TicketInfoView>> _getZbPhotoAndInfo(string secNum, string ranl)
        {
			var restClient = _getRestClient();
			var request = new RestRequest("user/GetZbPhoto");

			var query = new MobileZbPhotoRequestDto
			{
				DeviceId = Data.DeviceId,
				Token = Data.Token.Value,
				AndroidKey = _getAndroidPushToken(),
				AppleKey = _getIOSPushToken(),
                Ranl = ranl,
                SecNum = secNum
			};

			request.AddJsonBody(query);

			var result = await restClient.PostAsync<ZbPhotoAndInfoDto>(request);

            // Returns null both for a null response and for one without Items, so callers cannot
            // tell those two cases apart.
            if (result != null)
            {
                if(result.Items != null)
                {
                    return new ObservableCollection<TicketInfoView>(result.Items.Select(p => new TicketInfoView(p)));
                }
            }

            return null;
        }

        /// <summary>
        /// Fetches only the client record and wraps the returned ClientSapDto in a ClientView.
        /// Returns null when nothing came back.
        /// </summary>
        private async Task<ClientView> _getClient()
        {
			var restClient = _getRestClient();
			var request = new RestRequest("user/GetClient");

			var query = new DataRequest
			{
				DeviceId = Data.DeviceId,
				Token = Data.Token.Value,
				AndroidKey = _getAndroidPushToken(),
				AppleKey = _getIOSPushToken(),
				SkipCover = true
			};

			request.AddJsonBody(query);

			var result = await restClient.PostAsync<Dto.Sap.ClientSapDto>(request);

            if (result != null)
                return new ClientView(result);
            else
                return null;
        }

        /// <summary>
        /// Posts with no body and reads nothing from Data, so the request carries no device or
        /// session fields.
        /// </summary>
        private async Task<RateHostDto> _getRateHost()
        {
			var restClient = _getRestClient();
			var request = new RestRequest("user/GetRateHost");

			return await restClient.PostAsync<RateHostDto>(request);
		}

		/// <summary>
		/// Company data on its own, wrapped in a CompanyView. Null when the response is null.
		/// </summary>
		private async Task<CompanyView> _getCompany()
        {
			var restClient = _getRestClient();
			var request = new RestRequest("user/GetCompany");

			var query = new DataRequest
			{
				DeviceId = Data.DeviceId,
				Token = Data.Token.Value,
				AndroidKey = _getAndroidPushToken(),
				AppleKey = _getIOSPushToken()
			};

			request.AddJsonBody(query);

			var result = await restClient.PostAsync<Company>(request);

            if (result != null)
                return new CompanyView(result);
            else
                return null;
        }


        /// <summary>
        /// Loads the pawnshop list for the session.
        /// </summary>
        private async Task<ObservableCollection<PawnView>> _getPawns()
        {
			var restClient = _getRestClient();
			var request = new RestRequest("user/GetPawns");

			var query = new DataRequest
			{
				DeviceId = Data.DeviceId,
				Token = Data.Token.Value,
				AndroidKey = _getAndroidPushToken(),
				AppleKey = _getIOSPushToken()
			};

			request.AddJsonBody(query);

			var result = await restClient.PostAsync<IEnumerable<Pawn>>(request);

            if (result != null)
            {
                // Sorted by Address in ascending order, so addresses "B…" and "A…" arrive as "A…"
                // then "B…" whatever order the server used. Null when the response is null.
                return new ObservableCollection<PawnView>(result.OrderBy(p => p.Address).Select(p => new PawnView(p)));
            }
            else
                return null;
        }

		/// <summary>
		/// Returns the raw cover DTO. GetAllData reads only its Cover amount and treats a null
		/// result as 0.
		/// </summary>
		private async Task<Dto.ClientCover> _getBonus()
		{
			var restClient = _getRestClient();
			var request = new RestRequest("user/GetClientCover");

			var query = new DataRequest
			{
				DeviceId = Data.DeviceId,
				Token = Data.Token.Value,
				AndroidKey = _getAndroidPushToken(),
				AppleKey = _getIOSPushToken()
			};

			request.AddJsonBody(query);

			return await restClient.PostAsync<Dto.ClientCover>(request);

		}

		/// <summary>
		/// Turns the PartnerAction reply into an ActionSetView. A null response returns null.
		/// </summary>
		private async Task<ActionSetView> _getActions()
        {
			var restClient = _getRestClient();
			var request = new RestRequest("user/GetActions");

			var query = new DataRequest
			{
				DeviceId = Data.DeviceId,
				Token = Data.Token.Value,
				AndroidKey = _getAndroidPushToken(),
				AppleKey = _getIOSPushToken()
			};

			request.AddJsonBody(query);

			var result = await restClient.PostAsync<PartnerAction>(request);

            if(result != null)
            {
                // A missing Actions or Notifications list becomes an empty list, so a non-null
                // reply never hands the view a null collection. Select is lazy: the views are
                // built only when the sequence is enumerated.
                var actions = result.Actions == null ? new List<ActionView>() : result.Actions.Select(p => new ActionView(p));
                var notifications = result.Notifications == null ? new List<PushNotificationView>() : result.Notifications.Select(p => new PushNotificationView(p));
                return new ActionSetView(actions, notifications);
            }
            else
                return null;
        }

        /// <summary>
        /// Splits the TicketSet into active and archived TicketView lists. Both lists are
        /// materialised here with ToList.
        /// </summary>
        private async Task<TicketSetView> _getTickets()
        {
            try
            {
				var restClient = _getRestClient();
				var request = new RestRequest("user/GetTickets");

				var query = new DataRequest
				{
					DeviceId = Data.DeviceId,
					Token = Data.Token.Value,
					AndroidKey = _getAndroidPushToken(),
					AppleKey = _getIOSPushToken()
				};

				request.AddJsonBody(query);

				var result = await restClient.PostAsync<TicketSet>(request);

				// If ActiveTicket or ArchiveTicket is null, Select throws ArgumentNullException,
				// and that exception reaches GetTickets.
				if (result != null)
					return new TicketSetView(result.ActiveTicket.Select(t => new TicketView(t)).ToList(), result.ArchiveTicket.Select(t => new TicketView(t)).ToList());
				else
					return null;

			}
			catch (Exception)
            {
                // Rethrows with the original stack trace. GetTickets clears its flag and rethrows
                // again.
                throw;
            }
        }

        /// <summary>
        /// Fetches one ticket over HttpClient instead of RestSharp: Newtonsoft serialises the
        /// request and System.Text.Json parses the reply. Partner comes from Data.Client, so a
        /// client must be loaded.
        /// </summary>
        private async Task<Ticket> _getTicket(string ticketCode)
        {
            var query = new MobileTicketRequest
            {
                DeviceId = Data.DeviceId,
                TicketCode = ticketCode,
                Partner = Data.Client.Partner,
                Token = Data.Token.Value,
                AndroidKey = _getAndroidPushToken(),
                AppleKey = _getIOSPushToken()
            };

            // Using declarations dispose both the client and the response when the method returns.
            using var client = new HttpClient();
            var content = new StringContent(JsonConvert.SerializeObject(query), Encoding.UTF8, "application/json");
            using var result = await client.PostAsync(_baseUrl + "user/GetTicket", content);

            // The body is read whatever the status code. A body that is not valid JSON makes
            // Deserialize throw, and GetTicket turns that into null.
            var json = await result.Content.ReadAsStringAsync();

            // System.Text.Json matches names case-sensitively by default. The camelCase policy
            // lets a PascalCase property such as TicketCode read the key "ticketCode".
            var options = new JsonSerializerOptions()
            {
                PropertyNamingPolicy = JsonNamingPolicy.CamelCase
            };

            return JsonSerializer.Deserialize<Ticket>(json, options);
        }

        /// <summary>
        /// Asks for one page of tickets. Page and count are sent unchanged, with no range check on
        /// this side, and the parsed TicketSet is returned as it comes.
        /// </summary>
        private async Task<TicketSet> _getTicketsPaginated(int page, int count)
        {
            var query = new MobilePaginatedDataRequest
            {
                DeviceId = Data.DeviceId,
                Page = page,
                Count = count,
                Token = Data.Token.Value,
                AndroidKey = _getAndroidPushToken(),
                AppleKey = _getIOSPushToken()
            };

            var client = new HttpClient();
            var content = new StringContent(JsonConvert.SerializeObject(query), Encoding.UTF8, "application/json");
			var result = await client.PostAsync(_baseUrl + "user/GetTicketsPaginated", content);
			var json = await result.Content.ReadAsStringAsync();

			var options = new JsonSerializerOptions()
			{
				PropertyNamingPolicy = JsonNamingPolicy.CamelCase
			};

			return JsonSerializer.Deserialize<TicketSet>(json, options);

		}

		/// <summary>
		/// Requests a login code for a partner and phone. No Token is sent because this step runs
		/// before Auth has stored one. Config.IsRelease() travels with the request.
		/// </summary>
		private async Task<ClientAuthorizationCodeInfo> _sendCode(string partner, string phone)
        {
			var restClient = _getRestClient();
			var request = new RestRequest("user/SendCode");

			var query = new SendCodeRequest()
			{
				DeviceId = Data.DeviceId,
				Partner = partner,
				Phone = phone,
				IsRelease = Config.IsRelease(),
				SkipCover = true, 
			};

			request.AddJsonBody(query);

			return await restClient.PostAsync<ClientAuthorizationCodeInfo>(request);
		}

		/// <summary>
		/// Phone-only variant of _sendCode. It posts to its own endpoint and leaves Partner unset.
		/// </summary>
		private async Task<ClientAuthorizationCodeInfo> _sendCodeByPhone(string phone)
		{
			var restClient = _getRestClient();
			var request = new RestRequest("user/SendCodeByPhone");

			var query = new SendCodeRequest()
			{
				DeviceId = Data.DeviceId,
				Phone = phone,
				IsRelease = Config.IsRelease(), 
				SkipCover = true
			};

			request.AddJsonBody(query);

			return await restClient.PostAsync<ClientAuthorizationCodeInfo>(request);
		}


		/// <summary>
		/// Requests a payment confirmation code tied to one ticket. Like the login code requests,
		/// it carries no session token and no push keys.
		/// </summary>
		private async Task<ClientAuthorizationCodeInfo> _sendPayCode(string partner, string phone, string ticketCode)
		{
			var restClient = _getRestClient();
			var request = new RestRequest("user/SendPayCode");

			var query = new SendPayCodeRequest()
			{
				DeviceId = Data.DeviceId,
				Partner = partner,
				Phone = phone,
				TicketCode = ticketCode,
				IsRelease = Config.IsRelease()
			};

			request.AddJsonBody(query);

			return await restClient.PostAsync<ClientAuthorizationCodeInfo>(request);
		}

		/// <summary>
		/// Posts a contact message with name, email, phone, text and caption. The server's bool
		/// reply is returned as is.
		/// </summary>
		private async Task<bool> _sendMessage(string name, string phone, string email, string text, string caption)
		{
			var restClient = _getRestClient();
			var request = new RestRequest("user/PostMessage");

			var query = new DataRequestMessage
			{
				DeviceId = Data.DeviceId,
				Token = Data.Token.Value,
				AndroidKey = _getAndroidPushToken(),
				AppleKey = _getIOSPushToken(),
				Name = name,
				Email = email,
				Phone = phone,
				Text = text, 
				Caption = caption
			};

			request.AddJsonBody(query);

			return await restClient.PostAsync<bool>(request);
		}

		/// <summary>
		/// Exchanges partner, phone and code for a session Guid. Returns null when the server gives
		/// none.
		/// </summary>
		private async Task<Guid?> _authCode(string partner, string phone, string code)
		{
			var restClient = _getRestClient();
			var request = new RestRequest("user/Auth");

			var query = new AuthRequest
			{
				DeviceId = Data.DeviceId,
				Partner = partner, 
				Phone = phone,
				Code = code, 
				SkipCover = true
			};

			request.AddJsonBody(query);
			return await restClient.PostAsync<Guid?>(request);
		}

		/// <summary>
		/// Login by phone and code only. Auth takes this branch when byPhone is true.
		/// </summary>
		private async Task<Guid?> _authCodeByPhone(string phone, string code)
		{
			var restClient = _getRestClient();
			var request = new RestRequest("user/AuthByPhone");

			var query = new AuthRequest
			{
				DeviceId = Data.DeviceId,
				Phone = phone,
				Code = code,
				SkipCover = true
			};

			request.AddJsonBody(query);
			return await restClient.PostAsync<Guid?>(request);
		}

		/// <summary>
		/// Login by partner, phone and passport, with no code. notVerifyPhone is passed through
		/// untouched. Auth takes this branch when byPhone is false.
		/// </summary>
		private async Task<Guid?> _authCodeByPassport(string partner, string phone, string passport, bool notVerifyPhone)
		{
			var restClient = _getRestClient();
			var request = new RestRequest("user/AuthByPassport");

			var query = new AuthRequest
			{
				DeviceId = Data.DeviceId,
				Phone = phone,
				Passport = passport,
				Partner = partner,
				SkipCover = true, 
				NotVerifyPhone = notVerifyPhone
			};

			request.AddJsonBody(query);
			return await restClient.PostAsync<Guid?>(request);
		}

		/// <summary>
		/// Confirms a pay code for one ticket. The server's bool is returned directly, and no token
		/// or state is kept.
		/// </summary>
		private async Task<bool> _authPayCode(string partner, string phone, string ticketCode, string code)
		{
			var restClient = _getRestClient();
			var request = new RestRequest("user/AuthPayCode");

			var query = new AuthPayRequest
			{
				DeviceId = Data.DeviceId,
				Partner = partner,
				Phone = phone,
				TicketCode = ticketCode,
				Code = code
			};

			request.AddJsonBody(query);
			return await restClient.PostAsync<bool>(request);
		}

		/// <summary>
		/// Records a partner payment with the session token but no push keys.
		/// </summary>
		private async Task<bool> _addPartnerPay(string partner, string phone, PartnerPayOperationTypeEnum partnerPayOperationType, int shopId, int shopScid, string ticketCode, decimal sum, PlatformType platformType)
        {
			var restClient = _getRestClient();
			var request = new RestRequest("user/AddPartnerPay");

			// shopId and shopScid go into the request's ShpoId and ShpoScid fields.
			var query = new PartnerPayAddRequest
			{
				DeviceId = Data.DeviceId,
				Token = Data.Token.Value,
				Partner = partner,
				OperationType = partnerPayOperationType, 
				ShpoId = shopId,
				ShpoScid = shopScid, 
				Phone = phone,
				Sum = sum,
				TicketCode = ticketCode,
				PlatformType = platformType
			};

			request.AddJsonBody(query);

			return await restClient.PostAsync<bool>(request);

		}

		/// <summary>
		/// Loads agreements for one secNum.
		/// </summary>
		private async Task<ObservableCollection<AgreementView>> _getAgreements(string secNumb)
		{
			var restClient = _getRestClient();
			var request = new RestRequest("user/GetAgreements");

			var query = new GetAgreementsRequest
			{
				DeviceId = Data.DeviceId,
				Token = Data.Token.Value,
				AndroidKey = _getAndroidPushToken(),
				AppleKey = _getIOSPushToken(),
				SecNum = secNumb
			};

			request.AddJsonBody(query);

			var result = await restClient.PostAsync<IEnumerable<TicketAgreement>>(request);
			if (result != null)
			{
				// Ordered by RDate descending, so the highest RDate comes first. Null when the
				// response is null.
				return new ObservableCollection<AgreementView>(result.OrderByDescending(p => p.RDate).Select(p => new AgreementView(p)));
			}

			return null;

		}

        /// <summary>
        /// The only GET request in this class. It has no body and reads nothing from Data.
        /// </summary>
        private async Task<Dto.PartnerPay.BankConditions> _getBankConditions()
        {
			var restClient = _getRestClient();
			var request = new RestRequest("payment/GetBankConditions");
			return await restClient.GetAsync<Dto.PartnerPay.BankConditions>(request);
		}

		/// <summary>
		/// Builds a QR payment request from the loaded Data.Client, so a client must exist.
		/// PaymentMethod and Currency are fixed to "card" and "RUB", and no device or token fields
		/// are sent.
		/// </summary>
		private async Task<PayQrDtoResponse> _createQr(string ticketCode, decimal sum)
		{
			var restClient = _getRestClient();
			var request = new RestRequest("payment/CreateQr");

			// FullName joins surname, name and middle name with single spaces. A null part
			// concatenates as empty, so Surname "A", Name "B" and no middle name give "A B " with
			// a trailing space.
			var query = new PaymentCreateRequest
			{
                Partner = Data.Client.Partner,
                PlatformType = Data.PlatformType, 
                TicketCode = ticketCode,
                PaySum = sum,
                PaymentMethod = "card", 
                Currency = "RUB",
                Email = Data.Client.Email,
                Phone = Data.Client.Phone,
                FullName = Data.Client.Surname+" "+Data.Client.Name+" "+Data.Client.MiddleName
			};
			
			request.AddJsonBody(query);
			return await restClient.PostAsync<PayQrDtoResponse>(request);

		}

		/// <summary>
		/// Downloads a PDF as raw bytes through ExecuteAsync, so no JSON parsing takes place.
		/// Partner comes from Data.Client.
		/// </summary>
		private async Task<byte[]> _getAgreementPdf(string agreementNum, string paynumId, string secNum)
		{
			var restClient = _getRestClient();
			var request = new RestRequest("user/GetAgreementPdf", Method.POST);

			var query = new GetAgreementPdfRequest
			{
				DeviceId = Data.DeviceId,
				Token = Data.Token.Value,
				AndroidKey = _getAndroidPushToken(),
				AppleKey = _getIOSPushToken(),
				SecNum = secNum,
                AgreementNum = agreementNum,
				PartnerCode = Data.Client.Partner,
				PaynumId = paynumId
			};

			request.AddJsonBody(query);

			// Any non-empty body is returned as the file content, whatever the status. An empty or
			// missing body yields null.
			var result = await restClient.ExecuteAsync(request);

            if (result != null)
            {
                // The null-conditional makes a null RawBytes compare as false, so it also leads to
                // null.
                if (result.RawBytes?.Length > 0)
                    return result.RawBytes;
                else
                    return null;
            }
            else
                return null;
		}

        /// <summary>
        /// Asks the server whether this app version must be updated. Its bool answer is returned
        /// unchanged.
        /// </summary>
        private async Task<bool> _isUpdateRequired()
        {
            var restClient = _getRestClient();
            var request = new RestRequest("user/IsUpdateRequired");

            // Version is sent as its string form together with the platform type. No device or
            // session fields are sent.
            var query = new VersionRequest()
            {
                Version = Data.Version.ToString(),
                PlatformType = Data.PlatformType 
            };

            request.AddJsonBody(query);

            return await restClient.PostAsync<bool>(request);
        }

		/// <summary>
		/// Posts with no body and returns the AppCheckAllowedWork reply as is.
		/// </summary>
		private async Task<AppCheckAllowedWork> _checkAllowedWork()
		{
			var restClient = _getRestClient();
			var request = new RestRequest("user/CheckAllowedWork");

			return await restClient.PostAsync<AppCheckAllowedWork>(request);
		}

		/// <summary>
		/// Creates a payment for a ticket using the client's partner, Fio, email and phone from
		/// Data.Client, so the client must be loaded first.
		/// </summary>
		private async Task<PaymentResponse> _createPayment(decimal paySum, string paymentMethod, string currency, int shopId, int shopScid, string ticketCode, string messageCode, string platform)
		{
			var restClient = _getRestClient();
			var request = new RestRequest("payment/Create");

			// platform is parsed ignoring case. A string that names no member falls back to
			// PlatformType.Unknown, while a numeric string parses even if no member has that
			// value. ReturnUrl is always sent as true.
			var query = new PaymentCreateRequest
			{
				Partner = Data.Client.Partner,
				FullName = Data.Client.Fio,
				Email = Data.Client.Email,
				Phone = Data.Client.Phone,
				ShopId = shopId,
				ShopScid = shopScid,
				TicketCode = ticketCode,
				PaySum = paySum,
				PaymentMethod = paymentMethod,
				Currency = currency,
				MessageCode = messageCode,
				PlatformType = Enum.TryParse<PlatformType>(platform, true, out var platformType) ? platformType : PlatformType.Unknown,
				ReturnUrl = true
			};

			request.AddJsonBody(query);

			return await restClient.PostAsync<PaymentResponse>(request);
		}

		/// <summary>
		/// Loads actions, pawns, bonus, cover totals and the not-signed-loan check in parallel, and
		/// writes each result into Data as soon as it arrives. Data.Client must already be loaded,
		/// because the loan check and cover requests read its Partner and Phone. It returns true or
		/// throws.
		/// </summary>
		public static async Task<bool> GetAllData()
        {
            // Captured once, so every write below goes to this object even if Data is replaced
            // meanwhile.
            var tempdata = Data;

            try
            {
                // Raises three flags at once. The finally block clears them on every exit.
                tempdata.IsActionsLoad = tempdata.IsPawnsLoad = tempdata.IsBonusLoad = true;

                var actionservice = new ClientService();

                // All five requests start here, before any await, so they run concurrently with
                // the same Data values.
                var ast = actionservice._getActions();
                var pt = actionservice._getPawns();
                var bs = actionservice._getBonus();
                var notSignedLoans = actionservice._getCheckPartnerNotSignedLoans();
                var covers = actionservice._getCoversAsync();

                // The list holds only the tasks still to be collected. The loop ends when it is
                // empty.
                var tasks = new List<Task>()
                {
                    ast, pt, bs, covers, notSignedLoans
                };

                // Each pass waits for at least one task to finish.
                while (tasks.Count > 0)
                {
                    // The outer await yields the finished task from WhenAny. The inner await
                    // rethrows that task's exception if it faulted, which ends the whole load
                    // through the catch and finally blocks.
                    await await Task.WhenAny(tasks.ToArray());

                    // Every remaining task is checked, not only the one WhenAny returned, so
                    // several results can be collected in one pass. Removing a task stops it from
                    // being handled twice.
                    if(tasks.Contains(ast))
                    {
                        if(ast.IsCompleted)
                        { 
                            tempdata.ActionSet = ast.Result;
                            tempdata.IsActionsLoad = false;
                            tasks.Remove(ast);
                        }
                    }

                    if (tasks.Contains(pt))
                    {
                        if (pt.IsCompleted)
                        {
                            tempdata.Pawns = pt.Result;
                            tempdata.IsPawnsLoad = false;
                            tasks.Remove(pt);
                        }
                    }

                    if (tasks.Contains(bs))
                    {
                        if (bs.IsCompleted)
                        {
                            if(tempdata.Client != null)
                            {
                                // A null bonus result sets CustCoverAcc to 0. Without a loaded
                                // client, the bonus value is dropped.
                                tempdata.Client.CustCoverAcc = bs.Result?.Cover ?? 0m;
                            }
                            // IsBonusLoad is shared with the covers task below, so it turns false
                            // when either of the two finishes first.
                            tempdata.IsBonusLoad = false;
                            tasks.Remove(bs);
                        }
                    }

                    // The result is not stored here. _getCheckPartnerNotSignedLoans has already
                    // set Data.LoanState as a side effect.
                    if(tasks.Contains(notSignedLoans))
                    {
                        if(notSignedLoans.IsCompleted)
                        {
                            tasks.Remove(notSignedLoans);
                        }
                    }

					if (tasks.Contains(covers))
					{
						if (covers.IsCompleted)
						{
							// Cover values are copied only when a client is loaded and the reply
							// parsed to an object. Otherwise the previous values in Data stay.
							if (tempdata.Client != null && covers.Result != null)
							{
								tempdata.CoverExtra = covers.Result.CoverExtra;
                                tempdata.CoverAll = covers.Result.CoverAll;
                                tempdata.ClientCover = covers.Result;
							}
							// Clears the same flag as the bonus branch.
							tempdata.IsBonusLoad = false;
							tasks.Remove(covers);
						}
					}

				}

                // Fired only after the loop has collected every task without an exception.
                DataLoaded?.Invoke();

				return true;
            }
            catch (Exception)
            {
                // Errors go to the caller. Unlike most wrappers here, GetAllData does not swallow
                // them.
                throw;
            }
            finally
            {
                // Runs on success and failure alike, so no loading indicator stays on after an
                // error.
                tempdata.IsActionsLoad = tempdata.IsPawnsLoad = tempdata.IsBonusLoad = false;
            }
        }

        /// <summary>
        /// Deletes the account. A null reply or an exception yields null.
        /// </summary>
        public static async Task<BaseResult> DeleteUser(string partnerCode, string reason)
        {
            try
            {
                var cs = new ClientService();

                var res = await cs._deleteUser(partnerCode, reason);

                if(res != null)
                {
                    if(res.IsSuccess)
                    {
                        // On success the saved session token is removed before Data is rebuilt, so
                        // _initialize finds no token and the user ends up logged out.
                        Application.Current.Properties.Remove("clientToken");
                        // _initialize replaces Data, which drops the client and every loaded list.
                        await _initialize();
                    }

                    // An unsuccessful result is returned without touching the session.
                    return res;
                }

                return null;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Thin wrapper with no loading flag. Any exception, including a missing token, becomes
        /// null.
        /// </summary>
        public static async Task<ObservableCollection<TicketInfoView>> GetZbPhotoAndInfo(string secNum, string ranl)
        {
            try
            {
                var cs = new ClientService();

                return await cs._getZbPhotoAndInfo(secNum, ranl);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Stores the ticket set in Data.TicketSet, which is null when the response was null.
        /// </summary>
        public static async Task<bool> GetTickets()
        {
            var tempdata = Data;

            try
            {
                tempdata.IsTicketsLoad = true;

                var cs = new ClientService();

                tempdata.TicketSet = await cs._getTickets();

                tempdata.IsTicketsLoad = false;

                return true;
            }
            catch (Exception)
            {
                // Clears the flag and then rethrows, so callers must handle errors themselves.
                tempdata.IsTicketsLoad = false;
                throw;
            }
        }

        /// <summary>
        /// Returns the page directly. It stores nothing in Data, touches no loading flag, and turns
        /// failures into null.
        /// </summary>
        public static async Task<TicketSet> GetTicketsPaginated(int page, int count)
        {
            try
            {
                var service = new ClientService();

                return await service._getTicketsPaginated(page, count);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Ticket detail with no loading flag. Any failure, including a missing Data.Client,
        /// becomes null.
        /// </summary>
        public static async Task<Ticket> GetTicket(string ticketCode)
        {
            try
            {
                var service = new ClientService();

                return await service._getTicket(ticketCode);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Refreshes only the actions in Data.
        /// </summary>
        public static async Task<bool> GetActions()
        {
            var tempdata = Data;

            try
            {
                tempdata.IsActionsLoad = true;

                var actionservice = new ClientService();

                // A null response leaves ActionSet null, and the method still returns true. False
                // means an exception occurred.
                tempdata.ActionSet = await actionservice._getActions();

                tempdata.IsActionsLoad = false;

                return true;
            }
            catch
            {
                tempdata.IsActionsLoad = false;
                return false;
            }
        }

        /// <summary>
        /// Refreshes only the pawnshop list in Data.
        /// </summary>
        public static async Task<bool> GetPawns()
        {
            var tempdata = Data;

            try
            {
                tempdata.IsPawnsLoad = true;

                var pawnservice = new ClientService();

                // As with actions, a null response stores null, and true is still returned.
                tempdata.Pawns = await pawnservice._getPawns();

                tempdata.IsPawnsLoad = false;

                return true;
            }
            catch
            {
                tempdata.IsPawnsLoad = false;
                return false;
            }
        }

        /// <summary>
        /// Refreshes Client and Company together.
        /// </summary>
        public static async Task<bool> GetClient()
        {
            var tempdata = Data;

            try
            {
                tempdata.IsClientLoad = true;
                var cs = new ClientService();

                var (client, company) = await cs._getInitializeData();
                
                // Data is updated only when a client came back and reports IsOk. Otherwise the old
                // values stay and false is returned.
                if (client != null && client.IsOk)
                {
                    tempdata.Client = client;
                    tempdata.Company = company;
                    tempdata.IsClientLoad = false;
                    return true;
                }
                else
                {
                    tempdata.IsClientLoad = false;
                    return false;
                }
            }
            catch
            {
                tempdata.IsClientLoad = false;
                return false;
            }
        }

		/// <summary>
		/// Checks whether the partner in Data.Client may use loans. It posts over HttpClient to the
		/// "User/" path and parses the reply with the camelCase policy.
		/// </summary>
		private async Task<Dto.Mobile.OperationResult> _checkCanUseLoans()
		{
			var client = new HttpClient();
			var query = new MobileCanUseLoansRequestDto
			{
				DeviceId = Data.DeviceId,
				Token = Data.Token.Value,
				AndroidKey = _getAndroidPushToken(),
				AppleKey = _getIOSPushToken(),
				Partner = Data.Client.Partner
			};
			var content = new StringContent(JsonConvert.SerializeObject(query), Encoding.UTF8, "application/json");
			// The body is read whatever the status code. A body that is not JSON throws, and
			// CheckCanUseLoans catches that.
			var result = await client.PostAsync(_baseUrl + "User/CheckCanUseLoans", content);
			var json = await result.Content.ReadAsStringAsync();

			var options = new JsonSerializerOptions()
			{
				PropertyNamingPolicy = JsonNamingPolicy.CamelCase
			};
			return JsonSerializer.Deserialize<Dto.Mobile.OperationResult>(json, options);

		}
		/// <summary>
		/// Touches no loading flag.
		/// </summary>
		public static async Task<Dto.Mobile.OperationResult> CheckCanUseLoans()
		{
			var service = new ClientService();
			try
			{
                return await service._checkCanUseLoans();
			}
			catch(Exception ex)
			{
				// An exception becomes an OperationResult with Caption "Exception" and the
				// exception message as Content. So callers get null only when the server's JSON
				// itself is null.
				return new Dto.Mobile.OperationResult() { Caption = "Exception", Content = ex.Message };
			}

		}

		/// <summary>
		/// Agreement list for one secNum. Null on any exception, with no loading flag.
		/// </summary>
		public static async Task<ObservableCollection<AgreementView>> GetAgreements(string secNumb)
        {
            try
            {
                var service = new ClientService();

                return await service._getAgreements(secNumb);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Bank conditions via the GET request. Null on any exception, with no loading flag.
        /// </summary>
        public static async Task<Dto.PartnerPay.BankConditions> GetBankConditions()
        {
            try
            {
                var service = new ClientService();

                return await service._getBankConditions();
            }
            catch (Exception)
            {
                return null;
            }
        }

		/// <summary>
		/// QR payment creation. Null on any failure, including a missing Data.Client.
		/// </summary>
		public static async Task<PayQrDtoResponse> CreateQr(string ticketCode, decimal sum)
		{
			try
			{
				var service = new ClientService();

				return await service._createQr(ticketCode, sum);
			}
			catch (Exception)
			{
				return null;
			}
		}

		/// <summary>
		/// Agreement PDF bytes. Null on an empty body or any exception.
		/// </summary>
		public static async Task<byte[]> GetAgreementPdf(string agreementNum, string paynumId, string secNum)
        {
            try
            {
                var service = new ClientService();

                return await service._getAgreementPdf(agreementNum, paynumId, secNum);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Entry point for start-up. True means a saved session token was restored; false means
        /// there was no usable token or setup failed.
        /// </summary>
        public static async Task<bool> Initialize()
        {
            return await _initialize();
        }

        private static async Task<bool> _initialize()
        {
            try
            {
                // A new CurrentData replaces any previous one, so everything loaded before is
                // gone.
                Data = new CurrentData();

                Data.IsCommonLoad = true;

                // The device id and version come from the platform's IDeviceService
                // implementation.
                var ds = DependencyService.Get<IDeviceService>();

                Data.DeviceId = ds.GetDeviceGuid();

                Data.Version = ds.GetVersion();


                // The Xamarin.Essentials platform name is matched to PlatformType ignoring case. A
                // platform with no matching member throws here, and the method returns false with
                // Data only partly filled.
                Data.PlatformType = (PlatformType)Enum.Parse( typeof(PlatformType), DeviceInfo.Platform.ToString(), ignoreCase:  true);

                // A stored push token is taken first.
                if (Application.Current.Properties.ContainsKey("firebasedevicetoken"))
                {
                    Data.PushToken = (string)Application.Current.Properties["firebasedevicetoken"];
                }

                // The stored entry is cleared every time. It is written back below only when a
                // fresh token has to be fetched.
                Application.Current.Properties["firebasedevicetoken"] = null;

                // With no token, or an empty one, the device service is asked and its answer is
                // stored in app properties.
                if (String.IsNullOrEmpty(Data.PushToken))
                {
                    Data.PushToken = await ds.GetPushToken();
                    Application.Current.Properties["firebasedevicetoken"] = Data.PushToken;
                }

                // A saved client token restores the session.
                if (Application.Current.Properties.ContainsKey("clientToken"))
                {
                    try
                    {
                        // The unboxing cast throws when the stored value is null or not a Guid.
                        // The catch then clears Token and the method goes on to return false.
                        Data.Token = (Guid)Application.Current.Properties["clientToken"];
                        // Returning here skips the reset below. The finally block still clears
                        // IsCommonLoad.
                        return true;
                    }
                    catch
                    {
                        // Token is also cleared by the statement after this block, so both paths
                        // end with no token.
                        Data.Token = null;
                    }
                }

                Data.Token = null;

                await Task.CompletedTask;

                return false;
            }
            catch
            {
                return false;
            }
            finally
            {
                // Runs on every path, including the early return true.
                Data.IsCommonLoad = false;
            }
        }

        /// <summary>
        /// Updates the in-memory and stored push token. Data must exist, so this is called after
        /// Initialize. Later requests pick the token up through the push-key helpers.
        /// </summary>
        public static void SetPushToken(string token)
        {
            Data.PushToken = token;
            Application.Current.Properties["firebasedevicetoken"] = token;
        }

        /// <summary>
        /// Requests a login code. Success means a non-null ClientAuthorizationCodeInfo now sits in
        /// Data.
        /// </summary>
        public static async Task<bool> SendCode(string partner, string phone, bool byPhone)
        {
            var tempdata = Data;

            try
            {
                tempdata.IsCommonLoad = true;

                var cs = new ClientService();

                // byPhone selects the phone-only endpoint, and partner is then ignored.
                tempdata.ClientAuthorizationCodeInfo = byPhone ? await cs._sendCodeByPhone(phone) : await cs._sendCode(partner, phone);

                tempdata.IsCommonLoad = false;

                // A null reply and an exception both give false. Only in the exception case is the
                // stored info left as it was before.
                return tempdata.ClientAuthorizationCodeInfo != null;
            }
            catch (Exception)
            {
                tempdata.IsCommonLoad = false;
                return false;
            }
        }

        /// <summary>
        /// Same pattern for a payment code, kept in ClientPayCodeInfo so the login code info is not
        /// overwritten.
        /// </summary>
        public static async Task<bool> SendPayCode(string partner, string phone, string ticketCode)
        {
            var tempdata = Data;

            try
            {
                tempdata.IsCommonLoad = true;

                var cs = new ClientService();

                // Success again means only that a non-null reply was stored.
                tempdata.ClientPayCodeInfo = await cs._sendPayCode(partner, phone, ticketCode);

                tempdata.IsCommonLoad = false;

                return tempdata.ClientPayCodeInfo != null;
            }
            catch
            {
                tempdata.IsCommonLoad = false;
                return false;
            }
        }

        /// <summary>
        /// Logs in and loads the client. code is used only on the phone branch, and partner,
        /// passport and notVerifyPhone only on the passport branch.
        /// </summary>
        public static async Task<bool> Auth(string partner, string phone, string code, string passport, bool byPhone, bool notVerifyPhone)
        {
            var tempdata = Data;

            try
            {
                tempdata.IsCommonLoad = true;

                var cs = new ClientService();

                Guid? result = null;

                // Chooses between the two login endpoints. Both return a session Guid or null.
                if (byPhone)
                    result = await cs._authCodeByPhone(phone, code);
                else
                    result = await cs._authCodeByPassport(partner, phone, passport, notVerifyPhone);

                if (result != null)
                {
                    // The token is saved in Data and app properties before the client is loaded.
                    // It stays saved even if the client load below fails and false is returned.
                    tempdata.Token = result;
                    Application.Current.Properties["clientToken"] = tempdata.Token;
                    // loginByPhone records which branch produced the token.
                    Application.Current.Properties["loginByPhone"] = byPhone;

                    // This call uses the fresh token, because its request reads Data.Token.
                    var (client, company) = await cs._getInitializeData();

                    if (client != null && client.IsOk)
                    {
                        tempdata.Client = client;
                        tempdata.Company = company;
                        tempdata.IsCommonLoad = false;
                        return true;
                    }
                }

                tempdata.IsCommonLoad = false;
                return false;
            }
            catch (Exception)
            {
                tempdata.IsCommonLoad = false;
                return false;
            }
        }

        /// <summary>
        /// Passes the server's bool through. No state is kept.
        /// </summary>
        public static async Task<bool> AuthPayCode(string partner, string phone, string ticketCode, string code)
        {
            var tempdata = Data;

            try
            {
                tempdata.IsCommonLoad = true;
                var cs = new ClientService();

                var res =  await cs._authPayCode(partner, phone, ticketCode, code);

                tempdata.IsCommonLoad = false;

                return res;
            }
            catch
            {
                tempdata.IsCommonLoad = false;
                return false;
            }
        }

        /// <summary>
        /// Returns the server's bool, or false on any exception. It does not set IsCommonLoad.
        /// </summary>
        public static async Task<bool> AddPartnerPay(string partner, string phone, PartnerPayOperationTypeEnum partnerPayOperationType, int shopId, int shopScid, string ticketCode, decimal sum, PlatformType platformType)
        {
            var tempdata = Data;

            try
            {
                var cs = new ClientService();

                var result = await cs._addPartnerPay(partner, phone, partnerPayOperationType, shopId, shopScid, ticketCode, sum, platformType);

                // IsCommonLoad is reset only after a successful call.
                tempdata.IsCommonLoad = false;
                return result;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Logs out by dropping the saved token and rebuilding Data, which refetches the device and
        /// push token details. It always returns true.
        /// </summary>
        public static async Task<bool> Exit()
        {
            Application.Current.Properties.Remove("clientToken");

            // The result is ignored. With the token removed, _initialize returns false in the
            // normal case.
            await _initialize();

            return true;
        }

        /// <summary>
        /// Like the wrappers that follow, this one raises the shared IsCommonLoad flag, clears it
        /// on both paths, and maps any exception to a neutral value. Because the flag is shared,
        /// one call finishing clears it while another may still be running.
        /// </summary>
        public static async Task<bool> SendMessage(string name, string phone, string email, string text, string caption)
        {
            var tempdata = Data;

            try
            {
                tempdata.IsCommonLoad = true;

                var cs = new ClientService();

                var result = await cs._sendMessage(name, phone, email, text, caption);

                tempdata.IsCommonLoad = false;

                return result;
            }
            catch
            {
                tempdata.IsCommonLoad = false;
                return false;
            }
        }

        public static async Task<PaymentResponse> CreatePayment(decimal paySum, string paymentMethod, string currency, int shopId, int shopScid, string ticketCode, string messageCode, string platform)
        {
            var tempdata = Data;

            try
            {
                tempdata.IsCommonLoad = true;

                var cs = new ClientService();

                var result = await cs._createPayment(paySum, paymentMethod, currency, shopId, shopScid, ticketCode, messageCode, platform);

                tempdata.IsCommonLoad = false;

                return result;
            }
            catch
            {
                tempdata.IsCommonLoad = false;
                return null;
            }
        }

        /// <summary>
        /// Asks whether an update is required.
        /// </summary>
        public static async Task<bool> IsUpdateRequired()
        {
            var tempdata = Data;

            try
            {
                tempdata.IsCommonLoad = true;

                var ds = new ClientService();

                var result = await ds._isUpdateRequired();

                tempdata.IsCommonLoad = false;

                return result;
            }
            catch
            {
                tempdata.IsCommonLoad = false;
                // A failure reports false, the same answer as "no update required".
                return false;
            }
        }

        public static async Task<RateHostDto> GetRateHost()
        {
            var tempdata = Data;

			try
            {
                tempdata.IsCommonLoad = true;

				var cs = new ClientService();

				var result = await cs._getRateHost();

				tempdata.IsCommonLoad = false;

				return result;
			}
			catch (Exception)
            {
				tempdata.IsCommonLoad = false;
				return null;
			}
        }

		public static async Task<AppCheckAllowedWork> CheckAllowedWork()
		{
			var tempdata = Data;

			try
			{
				tempdata.IsCommonLoad = true;

				var ds = new ClientService();

				var result = await ds._checkAllowedWork();

				tempdata.IsCommonLoad = false;

				return result;
			}
			catch
			{
				tempdata.IsCommonLoad = false;
				return null;
			}
		}

		/// <summary>
		/// Common envelope for the loan requests. phone may be null, as _getPartnerCards passes it.
		/// </summary>
		private BaseMobileLoanRequest _getBaseMobileLoanRequest(string partner, string phone)
		{
			var result = new BaseMobileLoanRequest();

			result.DeviceId = Data.DeviceId;
			result.Token = Data.Token.Value;
			result.AndroidKey = _getAndroidPushToken();
			result.AppleKey = _getIOSPushToken();
			result.Partner = partner;
			result.Phone = phone;

			return result;
		}

		/// <summary>
		/// Public instance method used by both GetAllData and CheckPartnerNotSignedLoans. It keeps
		/// Data.LoanState in step with the request.
		/// </summary>
		public async Task<ChecklLoanExistsResultDto> _getCheckPartnerNotSignedLoans()
		{
			try
			{
				Data.LoanState = LoanState.Loading;

				var restClient = _getRestClient();
				var request = new RestRequest("user/CheckPartnerNotSignedLoans");

				// Needs a loaded Data.Client. Without one, this access throws, and the catch sets
				// LoanState to Error.
				var query = _getBaseMobileLoanRequest(Data.Client.Partner, Data.Client.Phone);
				request.AddJsonBody(query);

				var result = await restClient.PostAsync<ChecklLoanExistsResultDto>(request);

				// InProgress only when IsExists is true. False, or a null reply, gives
				// NotInProgress.
				Data.LoanState = result?.IsExists == true ? LoanState.InProgress : LoanState.NotInProgress;

				return result;
			}
			catch (Exception)
			{
				// Marks the failure in Data before rethrowing, so UI bound to LoanState can show
				// it even when the caller swallows the exception.
				Data.LoanState = LoanState.Error;
				throw;
			}
		}

		/// <summary>
		/// Returns the raw DTO list. GetLoanTickets wraps each item in a LoanTicketView.
		/// </summary>
		private async Task<IEnumerable<LoanTicketDto>> _getLoanTickets(string partner, string phone)
        {
			var restClient = _getRestClient();
			var request = new RestRequest("user/GetLoanTickets");

			var query = _getBaseMobileLoanRequest(partner, phone);
			
			request.AddJsonBody(query);
			
			return await restClient.PostAsync<IEnumerable<LoanTicketDto>>(request);
			
		}

		/// <summary>
		/// ranls comes before eMinloan here, while the public CheckTickets takes eMinloan first.
		/// </summary>
		private async Task<CheckPzListResult> _checkTickets(string partner, decimal loanSum, IEnumerable<string> ranls, decimal eMinloan)
		{
			var restClient = _getRestClient();
			var request = new RestRequest("user/CheckTickets");

			var query = new MobileCheckPzRequestDto
			{
				DeviceId = Data.DeviceId,
				Token = Data.Token.Value,
				AndroidKey = _getAndroidPushToken(),
				AppleKey = _getIOSPushToken(),
				LoanSum = loanSum,
				PartnerCode = partner, 
				Ranls = ranls, 
				EMinloan = eMinloan
			};
			request.AddJsonBody(query);
			return await restClient.PostAsync<CheckPzListResult>(request);

		}

		/// <summary>
		/// Loads the partner's cards. Only the partner is filled in; Phone stays null in the
		/// envelope.
		/// </summary>
		private async Task<List<PartnerCardDto>> _getPartnerCards(string partner)
		{
			var restClient = _getRestClient();
			var request = new RestRequest("user/GetPartnerCards");

			// Reuses the loan envelope, so device, token and push keys match the other loan calls.
			var query = _getBaseMobileLoanRequest(partner, null);
			request.AddJsonBody(query);

			return await restClient.PostAsync<List<PartnerCardDto>>(request);
		}

		/// <summary>
		/// Posts price, IsTech, rldepo and bukrs in the authenticated envelope and returns the
		/// parsed LoanConditionsDto.
		/// </summary>
		private async Task<LoanConditionsDto> _getLoanConditions(string partner, string rldepo, bool isTech, decimal price, string bukrs)
		{
			var restClient = _getRestClient();
			var request = new RestRequest("user/GetLoanConditions");

			var query = new MobileLoanConditionsRequestDto
			{
				DeviceId = Data.DeviceId,
				Token = Data.Token.Value,
				AndroidKey = _getAndroidPushToken(),
				AppleKey = _getIOSPushToken(),
				Price = price, 
				IsTech = isTech, 
				Rldepo = rldepo,
				Bukrs = bukrs
			};
			request.AddJsonBody(query);
			return await restClient.PostAsync<LoanConditionsDto>(request);

		}

		/// <summary>
		/// One of two _createLoan overloads that post to the same endpoint. This one sends a card
		/// and no credit rating or bonus flag.
		/// </summary>
		private async Task<BaseResult> _createLoan(string partner, IEnumerable<string> ranls, decimal newLoanreq, decimal profit, decimal eMinloan, string promo, string promokod, string bukrs, PartnerCardView partnerCard)
		{
			var restClient = _getRestClient();

			var request = new RestRequest("user/CreateLoan");

			// Each ranl becomes an item with that SecurityId. A PartnerCard object is always sent;
			// with a null partnerCard, each of its fields is null rather than the card itself.
			var query = new MobileCreateLoanRequestDto
			{
                Items = ranls.Select(c => new MobileLoanItem() { SecurityId = c }).ToList(),
				DeviceId = Data.DeviceId,
				Token = Data.Token.Value,
				AndroidKey = _getAndroidPushToken(),
				AppleKey = _getIOSPushToken(),
				Partner = partner,
				NewLoanreq = newLoanreq,

                PartnerCard = new PartnerCardDto
                {
                    Account = partnerCard?.Account,
                    Bank = partnerCard?.Bank,
                    Brand = partnerCard?.Brand,
                    Country = partnerCard?.Country,
                    Fingerprint = partnerCard?.Fingerprint,
                    PartnerCode = partnerCard?.PartnerCode,
                    Type = partnerCard?.Type
                },

				Profit = profit,
				Promo = promo,
				Promokod = promokod,
				EMinloan = eMinloan,
				Bukrs = bukrs
			};
			request.AddJsonBody(query);
			return await restClient.PostAsync<BaseResult>(request);
		}

		/// <summary>
		/// All filters go to the server unchanged. The LoanDto list is returned as parsed.
		/// </summary>
		private async Task<List<LoanDto>> _getLoans(string partner, int? requestNumber, DateTime? dateFrom, DateTime? dateTo, LoanStatusEnum loanStatus)
		{
			var restClient = _getRestClient();
			var request = new RestRequest("user/GetLoans");

			var query = new MobileGetLoansRequestDto
			{
				DeviceId = Data.DeviceId,
				Token = Data.Token.Value,
				AndroidKey = _getAndroidPushToken(),
				AppleKey = _getIOSPushToken(),
				Partner = partner,
				DateFrom = dateFrom,
				DateTo = dateTo,
				RequestNumber = requestNumber,
				Status = loanStatus
			};

			request.AddJsonBody(query);
			return await restClient.PostAsync<List<LoanDto>>(request);
		}

		/// <summary>
		/// Returns the details of the not-signed loan requests. _getCheckPartnerNotSignedLoans only
		/// reads IsExists and updates LoanState.
		/// </summary>
		private async Task<PartnerLoanRequestDto> _getPartnerNotSignedLoans(string partner, string phone)
		{
			var restClient = _getRestClient();
			var request = new RestRequest("user/GetPartnerNotSignedLoans");

			
				var query = _getBaseMobileLoanRequest(partner, phone);
				
				request.AddJsonBody(query);

				return await restClient.PostAsync<PartnerLoanRequestDto>(request);
			
		}

		

		/// <summary>
		/// The caller builds the whole request, including device and token fields. Nothing from
		/// Data is added here.
		/// </summary>
		private async Task<ApplyPromocodeResponseDto> _applyPromocode(MobileApplyPromocodeRequestDto query)
		{
			var restClient = _getRestClient();
			var request = new RestRequest("user/ApplyPromocode");

			request.AddJsonBody(query);
			return await restClient.PostAsync<ApplyPromocodeResponseDto>(request);
		}

		private async Task<ApplyPromoResponseDto> _applyPromo(MobileApplyPromoRequestDto query)
		{
			var restClient = _getRestClient();
			var request = new RestRequest("user/ApplyPromo");

			request.AddJsonBody(query);
			return await restClient.PostAsync<ApplyPromoResponseDto>(request);
		}

		/// <summary>
		/// Wraps the caller's CheckData in the usual authenticated envelope.
		/// </summary>
		private async Task<CheckLoanResponseDto> _checkLoan(CheckLoanRequestDto checkData)
		{
			var restClient = _getRestClient();
			var request = new RestRequest("user/CheckLoan");

			var query = new MobileCheckLoanRequestDto
			{
				DeviceId = Data.DeviceId,
				Token = Data.Token.Value,
				AndroidKey = _getAndroidPushToken(),
				AppleKey = _getIOSPushToken(),
				CheckData = checkData
			};
			request.AddJsonBody(query);
			return await restClient.PostAsync<CheckLoanResponseDto>(request);
		}

		/// <summary>
		/// Puts the caller's promocode data into an authenticated envelope.
		/// </summary>
		private async Task<ApplyPromocode2ResponseDto> _applyPromocode2(ApplyPromocode2RequestDto data)
		{
			var restClient = _getRestClient();
			var request = new RestRequest("user/ApplyPromocode2");

			// Only PartnerCode, PartnerCreditRating and Promocode are copied. Any other field of
			// data is not sent.
			var query = new MobileApplyPromocode2RequestDto
			{
				DeviceId = Data.DeviceId,
				Token = Data.Token.Value,
				AndroidKey = _getAndroidPushToken(),
				AppleKey = _getIOSPushToken(),
				PartnerCode = data.PartnerCode,
				PartnerCreditRating = data.PartnerCreditRating,
				Promocode = data.Promocode
			};
			request.AddJsonBody(query);
			return await restClient.PostAsync<ApplyPromocode2ResponseDto>(request);
		}

		/// <summary>
		/// The second _createLoan overload. It adds the credit rating and the UseBonuses flag and
		/// sends no card. The compiler tells the overloads apart by parameter types: here the
		/// second argument is a string, in the other an IEnumerable&lt;string&gt;.
		/// </summary>
		private async Task<BaseResult> _createLoan(string partner, string ratingLoan, IEnumerable<string> ranls, decimal amount, decimal profitPercent, decimal eMinLoan, string promoCode, string secretPromoDescription, bool useExtraPayment, string burks)
		{
			var restClient = _getRestClient();

			var request = new RestRequest("user/CreateLoan");

			var query = new MobileCreateLoanRequestDto
			{
				Items = ranls.Select(c => new MobileLoanItem() { SecurityId = c }).ToList(),
				DeviceId = Data.DeviceId,
				Token = Data.Token.Value,
				AndroidKey = _getAndroidPushToken(),
				AppleKey = _getIOSPushToken(),
				Partner = partner,
				PartnerCreditRating = ratingLoan,
				NewLoanreq = amount,
				Profit = profitPercent,
				Promo = promoCode,
				Promokod = secretPromoDescription,
				UseBonuses = useExtraPayment,
				EMinloan = eMinLoan,
				Bukrs = burks
			};
			request.AddJsonBody(query);
			return await restClient.PostAsync<BaseResult>(request);
		}

		/// <summary>
		/// Wraps the caller's bonus gift request in the authenticated envelope and returns the
		/// parsed result.
		/// </summary>
		private async Task<Dto.BonusGiftProcess.BonusGiftProcessResultDto> _bonusGiftProcess(Dto.BonusGiftProcess.BonusGiftProcessRequestDto data)
		{
			var restClient = _getRestClient();
			var request = new RestRequest("user/BonusGiftProcess");

			var query = new MobileBonusGiftProcessRequestDto
			{
				DeviceId = Data.DeviceId,
				Token = Data.Token.Value,
				AndroidKey = _getAndroidPushToken(),
				AppleKey = _getIOSPushToken(),
				Request = data
			};
			request.AddJsonBody(query);
			return await restClient.PostAsync<Dto.BonusGiftProcess.BonusGiftProcessResultDto>(request);
		}

		/// <summary>
		/// Sends one survey reply inside the authenticated envelope and returns the server's
		/// BaseResult.
		/// </summary>
		private async Task<BaseResult> _saveSurveyPartnerReply(Dto.Surveys.SurveyReply reply)
		{
			var restClient = _getRestClient();
			var request = new RestRequest("user/SaveSurveyPartnerReply");

			var query = new MobileSurveyPartnerReplyRequest
			{
				DeviceId = Data.DeviceId,
				Token = Data.Token.Value,
				AndroidKey = _getAndroidPushToken(),
				AppleKey = _getIOSPushToken(),
				Reply = reply
			};
			request.AddJsonBody(query);
			return await restClient.PostAsync<BaseResult>(request);
		}

        /// <summary>
        /// RestSharp variant of the auth-code existence check. Its catch only rethrows.
        /// </summary>
        private async Task<CheckAuthCodeExistsResponse> _checkAuthCodeExists(string phone, int? requestNumber, string ticketNum, PartnerAuthOperationType? authOperationType, CheckAuthorizeType? codeType)
        {
            try
            {
                var restClient = _getRestClient();
                var request = new RestRequest("user/CheckAuthCodeExists");

                var query = new MobilePartnerAuthCodeRequestDto
                {
                    DeviceId = Data.DeviceId,
                    Token = Data.Token.Value,
                    AndroidKey = _getAndroidPushToken(),
                    AppleKey = _getIOSPushToken(),
                    LoanNum = requestNumber,
                    OperationType = authOperationType,
                    Phone = phone,
                    TicketNum = ticketNum,
                    CodeType = codeType
                };

                request.AddJsonBody(query);

                return await restClient.PostAsync<CheckAuthCodeExistsResponse>(request);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// HttpClient variant, which CheckAuthCodeExists calls. Newtonsoft writes the request, and
        /// the reply is read with the camelCase policy.
        /// </summary>
        private async Task<CheckAuthCodeExistsResponse> _checkAuthCodeExistsHttpClient(string phone, int? requestNumber, string ticketNum, PartnerAuthOperationType? authOperationType, CheckAuthorizeType? codeType)
        {
            try
            {
                var client = new HttpClient();
                var query = new MobilePartnerAuthCodeRequestDto
                {
                    DeviceId = Data.DeviceId,
                    Token = Data.Token.Value,
                    AndroidKey = _getAndroidPushToken(),
                    AppleKey = _getIOSPushToken(),
                    LoanNum = requestNumber,
                    OperationType = authOperationType,
                    Phone = phone,
                    TicketNum = ticketNum,
                    CodeType = codeType
                };
                var content = new StringContent(JsonConvert.SerializeObject(query), Encoding.UTF8, "application/json");
                // Uses the "User/" path. The body is parsed whatever the status, so a body that is
                // not JSON throws.
                var result = await client.PostAsync(_baseUrl + "User/CheckAuthCodeExists", content);
                var json = await result.Content.ReadAsStringAsync();
                var options = new JsonSerializerOptions()
                {
                    PropertyNamingPolicy = JsonNamingPolicy.CamelCase
                };
                return JsonSerializer.Deserialize<CheckAuthCodeExistsResponse>(json, options);

            }
            catch (Exception)
            {
                throw;
            }

        }

        /// <summary>
        /// Posts the sign notification for a loan, with the chosen card and operation type.
        /// </summary>
        private async Task<SignLoanResponseDto> _signLoanNotification(string partner, string phone, int requestNumber, string ticketNum, PartnerCardDto partnerCard, PartnerAuthOperationType authOperationType)
        {
            var restClient = _getRestClient();
            var request = new RestRequest("user/SignLoanNotification");

            var query = new MobileSendAuthCodeRequestDto
            {
                DeviceId = Data.DeviceId,
                Token = Data.Token.Value,
                AndroidKey = _getAndroidPushToken(),
                AppleKey = _getIOSPushToken(),

                Partner = partner,
                LoanNum = requestNumber,
                OperationType = authOperationType,
                Phone = phone,
                TicketNum = ticketNum,
                PartnerCard = partnerCard
            };

            request.AddJsonBody(query);

            return await restClient.PostAsync<SignLoanResponseDto>(request);
        }


        /// <summary>
        /// Sends an auth message for a loan or ticket operation. afterNotification is passed
        /// through.
        /// </summary>
        private async Task<SendAuthMessageResponse> _sendAuthMessage(string partner, string phone, int requestNumber, string ticketNum, PartnerAuthOperationType authOperationType, bool afterNotification)
        {
            var restClient = _getRestClient();
            var request = new RestRequest("user/SendAuthMessage");

            var query = new MobileSendAuthCodeRequestDto
            {
                DeviceId = Data.DeviceId,
                Token = Data.Token.Value,
                AndroidKey = _getAndroidPushToken(),
                AppleKey = _getIOSPushToken(),

                Partner = partner,
                LoanNum = requestNumber,
                OperationType = authOperationType,
                Phone = phone,
                TicketNum = ticketNum,
                AfterNotification = afterNotification
            };

            request.AddJsonBody(query);

            return await restClient.PostAsync<SendAuthMessageResponse>(request);
        }

		/// <summary>
		/// Same fields as _sendAuthMessage, but built as a MobileSendLoanAuthCodeRequestDto and
		/// posted to SendAuthMessageToLoan.
		/// </summary>
		private async Task<SendAuthMessageResponse> _sendLoanAuthMessage(string partner, string phone, int requestNumber, string ticketNum, PartnerAuthOperationType authOperationType, bool afterNotification)
		{
			var restClient = _getRestClient();
			var request = new RestRequest("user/SendAuthMessageToLoan");

			var query = new MobileSendLoanAuthCodeRequestDto
			{
				DeviceId = Data.DeviceId,
				Token = Data.Token.Value,
				AndroidKey = _getAndroidPushToken(),
				AppleKey = _getIOSPushToken(),

				Partner = partner,
				LoanNum = requestNumber,
				OperationType = authOperationType,
				Phone = phone,
				TicketNum = ticketNum,
				AfterNotification = afterNotification
			};

			request.AddJsonBody(query);

			return await restClient.PostAsync<SendAuthMessageResponse>(request);
		}

		/// <summary>
		/// Submits the entered code together with the guid, the operation type and the card, and
		/// returns the signing result.
		/// </summary>
		private async Task<SignLoanResponseDto> _checkSignLoanCode(string partner, string phone, int requestNumber, string ticketNum, string code, string guid, PartnerAuthOperationType authOperationType, PartnerCardDto partnerCard)
        {
			var restClient = _getRestClient();
			var request = new RestRequest("user/CheckSignLoanCode");

			var query = new MobileCheckAuthCodeRequestDto
			{
				DeviceId = Data.DeviceId,
				Token = Data.Token.Value,
				AndroidKey = _getAndroidPushToken(),
				AppleKey = _getIOSPushToken(),


				Partner = partner,
				LoanNum = requestNumber,
				OperationType = authOperationType,
				Phone = phone,
				TicketNum = ticketNum,
				Code = code,
				Guid = guid,
				PartnerCard = partnerCard
			};

			request.AddJsonBody(query);

			return await restClient.PostAsync<SignLoanResponseDto>(request);
		}

		/// <summary>
		/// Cancels a loan by request number, with an optional reason type and free text. The reply
		/// is a SignLoanResponseDto.
		/// </summary>
		private async Task<SignLoanResponseDto> _deleteLoan(string partner, int requestNumber, LoanCancelReasonType? loanCancelReason, string loanCancelReasonText)
        {
			var restClient = _getRestClient();
			var request = new RestRequest("user/DeleteLoan");

			var query = new MobileDeleteLoanRequestDto
			{
				DeviceId = Data.DeviceId,
				Token = Data.Token.Value,
				AndroidKey = _getAndroidPushToken(),
				AppleKey = _getIOSPushToken(),

				Partner = partner,
				LoanCancelReason = loanCancelReason,
				LoanCancelReasonText = loanCancelReasonText,
				RequestNumber = requestNumber
			};

			request.AddJsonBody(query);

			return await restClient.PostAsync<SignLoanResponseDto>(request);
		}

		/// <summary>
		/// Same raw-bytes approach as _getAgreementPdf, keyed by secNum only. An empty body yields
		/// null.
		/// </summary>
		private async Task<byte[]> _getLoanPdf(string secNum)
		{
			var restClient = _getRestClient();
			var request = new RestRequest("user/GetLoanPdf", Method.POST);

			var query = new MobileAgreementRequestDto
			{
				DeviceId = Data.DeviceId,
				Token = Data.Token.Value,
				AndroidKey = _getAndroidPushToken(),
				AppleKey = _getIOSPushToken(),
				SecNum = secNum
			};

			request.AddJsonBody(query);

			var result = await restClient.ExecuteAsync(request);

			if (result != null)
			{
				if (result.RawBytes?.Length > 0)
					return result.RawBytes;
				else
					return null;
			}
			else
				return null;
		}

		/// <summary>
		/// Posts with no body and reads nothing from Data.
		/// </summary>
		private async Task<CancelReasonsDto> _getCancelReasons()
		{
			var restClient = _getRestClient();
			var request = new RestRequest("user/GetCancelReasons");

			return await restClient.PostAsync<CancelReasonsDto>(request);
		}

		/// <summary>
		/// Reduces the check to a bool. Data.LoanState keeps the finer result.
		/// </summary>
		public static async Task<bool> CheckPartnerNotSignedLoans()
		{
			var tempdata = Data;
			try
			{

				tempdata.IsCommonLoad = true;

				var cs = new ClientService();

				var result = await cs._getCheckPartnerNotSignedLoans();

				tempdata.IsCommonLoad = false;

				// No loan, a null reply and an error all give false.
				return result?.IsExists ?? false;
			}
			catch
			{
				tempdata.IsCommonLoad = false;
				return false;
			}
		}



		/// <summary>
		/// Wraps the loan tickets in views.
		/// </summary>
		public static async Task<IEnumerable<LoanTicketView>> GetLoanTickets(string partner, string phone)
		{
			var tempdata = Data;
			var result = new List<LoanTicketView>();
			try
			{

				tempdata.IsCommonLoad = true;

				var cs = new ClientService();

				var list = await cs._getLoanTickets(partner, phone);

                // A null list leaves the empty result, so callers get an empty sequence rather
                // than null.
                if(list != null)
                {
                    result = list.Select(c => new LoanTicketView(c)).ToList();
                }

				tempdata.IsCommonLoad = false;

				return result;
			}
			catch (Exception)
			{
				tempdata.IsCommonLoad = false;
				throw;
			}
		}

		/// <summary>
		/// Checks the selected tickets against a loan sum. Returns null on any failure.
		/// </summary>
		public static async Task<CheckPzListResult> CheckTickets(string partner, decimal loanSum, decimal eMinloan, IEnumerable<string> ranls)
		{
			var tempdata = Data;
			
			try
			{

				tempdata.IsCommonLoad = true;

				var cs = new ClientService();

				// The argument order is rearranged for the private method, which takes ranls
				// before eMinloan.
				var list = await cs._checkTickets(partner, loanSum, ranls, eMinloan);

				tempdata.IsCommonLoad = false;

				return list;
			}
			catch
			{
				tempdata.IsCommonLoad = false;
				return null;
			}
		}

        /// <summary>
        /// Fetches loan conditions. Null on any failure, with the flag cleared.
        /// </summary>
        public static async Task<LoanConditionsDto> GetLoanConditions(string partner, string rldepo, bool isTech, decimal price, string bukrs)
        {
			var tempdata = Data;

			try
			{

				tempdata.IsCommonLoad = true;

				var cs = new ClientService();

				var loanConditions = await cs._getLoanConditions(partner, rldepo, isTech, price, bukrs);

				tempdata.IsCommonLoad = false;

				return loanConditions;
			}
			catch
			{
				tempdata.IsCommonLoad = false;
				return null;
			}
		}

		/// <summary>
		/// Loads the partner's cards as views.
		/// </summary>
		public static async Task<List<PartnerCardView>> GetPartnerCards(string partner)
		{
			var result = new List<PartnerCardView>();
			var tempdata = Data;

			try
			{

				tempdata.IsCommonLoad = true;

				var cs = new ClientService();

				var list = await cs._getPartnerCards(partner);
                // A null list gives an empty result.
                if(list != null)
                {
                    result = list.Select(c => new PartnerCardView(c)).ToList();
                }


				tempdata.IsCommonLoad = false;

				return result;
			}
			catch
			{
				tempdata.IsCommonLoad = false;
				// An exception gives null, unlike the empty list above, so callers can tell a
				// failure from having no cards.
				return null;
			}
		}

		/// <summary>
		/// Calls the card-based _createLoan overload.
		/// </summary>
		public static async Task<BaseResult> CreateLoan(string partner, IEnumerable<string> ranls, decimal newLoanreq, decimal profit, decimal eMinloan, string promo, string promokod, string bukrs, PartnerCardView partnerCard)
		{
			var tempdata = Data;

			try
			{

				tempdata.IsCommonLoad = true;

				var cs = new ClientService();

				var result = await cs._createLoan(partner, ranls, newLoanreq, profit, eMinloan, promo, promokod, bukrs, partnerCard);

				tempdata.IsCommonLoad = false;

				return result;
			}
			catch
			{
				tempdata.IsCommonLoad = false;
				return null;
			}
		}

		/// <summary>
		/// Passes the filters straight through. Null on any failure.
		/// </summary>
		public static async Task<List<LoanDto>> GetLoans(string partner, int? requestNumber, DateTime? dateFrom, DateTime? dateTo, LoanStatusEnum loanStatus)
		{
			var tempdata = Data;

			try
			{

				tempdata.IsCommonLoad = true;

				var cs = new ClientService();

				var result = await cs._getLoans(partner, requestNumber, dateFrom, dateTo, loanStatus);

				tempdata.IsCommonLoad = false;

				return result;
			}
			catch
			{
				tempdata.IsCommonLoad = false;
				return null;
			}
		}

		/// <summary>
		/// Returns the not-signed loan details, or null on failure. It does not touch LoanState.
		/// </summary>
		public static async Task<PartnerLoanRequestDto> GetPartnerNotSignedLoans(string partner, string phone)
		{
			var tempdata = Data;

			try
			{

				tempdata.IsCommonLoad = true;

				var cs = new ClientService();

				var result = await cs._getPartnerNotSignedLoans(partner, phone);

				tempdata.IsCommonLoad = false;

				return result;
			}
			catch
			{
				tempdata.IsCommonLoad = false;
				return null;
			}
		}

		/// <summary>
		/// Checks whether an auth code exists. Null on failure.
		/// </summary>
		public static async Task<CheckAuthCodeExistsResponse> CheckAuthCodeExists(string phone, int? requestNumber, string ticketNum, PartnerAuthOperationType? authOperationType, CheckAuthorizeType? codeType)
		{
			var tempdata = Data;

			try
			{

				tempdata.IsCommonLoad = true;

				var cs = new ClientService();
                // Goes through the HttpClient variant.
                var result = await cs._checkAuthCodeExistsHttpClient(phone, requestNumber, ticketNum, authOperationType, codeType);

				tempdata.IsCommonLoad = false;

				return result;
			}
			catch (Exception)
			{
				tempdata.IsCommonLoad = false;
				return null;
			}
		}

		/// <summary>
		/// Sign notification wrapper. Null on any failure.
		/// </summary>
		public static async Task<SignLoanResponseDto> SignLoanNotification(string partner, string phone, int requestNumber, string ticketNum, PartnerCardDto partnerCard, PartnerAuthOperationType authOperationType)
		{
			var tempdata = Data;

			try
			{

				tempdata.IsCommonLoad = true;

				var cs = new ClientService();

				var result = await cs._signLoanNotification(partner, phone, requestNumber, ticketNum, partnerCard, authOperationType);

				tempdata.IsCommonLoad = false;

				return result;
			}
			catch
			{
				tempdata.IsCommonLoad = false;
				return null;
			}
		}

		public static async Task<SendAuthMessageResponse> SendAuthMessage(string partner, string phone, int requestNumber, string ticketNum, PartnerAuthOperationType authOperationType, bool afterNotification)
		{
			var tempdata = Data;

			try
			{

				tempdata.IsCommonLoad = true;

				var cs = new ClientService();

				var result = await cs._sendAuthMessage(partner, phone, requestNumber, ticketNum, authOperationType, afterNotification);

				tempdata.IsCommonLoad = false;

				return result;
			}
			catch
			{
				tempdata.IsCommonLoad = false;
				return null;
			}
		}

		/// <summary>
		/// Calls the loan-specific auth message endpoint through _sendLoanAuthMessage.
		/// </summary>
		public static async Task<SendAuthMessageResponse> SendAuthMessageToLoan(string partner, string phone, int requestNumber, string ticketNum, PartnerAuthOperationType authOperationType, bool afterNotification)
		{
			var tempdata = Data;

			try
			{

				tempdata.IsCommonLoad = true;

				var cs = new ClientService();

				var result = await cs._sendLoanAuthMessage(partner, phone, requestNumber, ticketNum, authOperationType, afterNotification);

				tempdata.IsCommonLoad = false;

				return result;
			}
			catch
			{
				tempdata.IsCommonLoad = false;
				return null;
			}
		}

		/// <summary>
		/// Checks a signing code. Null on any failure, so callers cannot tell a rejected code from
		/// a network error unless the reply says so.
		/// </summary>
		public static async Task<SignLoanResponseDto> CheckSignLoanCode(string partner, string phone, int requestNumber, string ticketNum, string code, string guid, PartnerAuthOperationType authOperationType, PartnerCardDto partnerCard)
		{
			var tempdata = Data;

			try
			{

				tempdata.IsCommonLoad = true;

				var cs = new ClientService();

				var result = await cs._checkSignLoanCode(partner, phone, requestNumber, ticketNum, code, guid, authOperationType, partnerCard);

				tempdata.IsCommonLoad = false;

				return result;
			}
			catch
			{
				tempdata.IsCommonLoad = false;
				return null;
			}
		}

		/// <summary>
		/// Loan cancellation wrapper. Null on any failure.
		/// </summary>
		public static async Task<SignLoanResponseDto> DeleteLoan(string partner, int requestNumber, LoanCancelReasonType? loanCancelReason, string loanCancelReasonText)
		{
			var tempdata = Data;

			try
			{

				tempdata.IsCommonLoad = true;

				var cs = new ClientService();

				var result = await cs._deleteLoan(partner, requestNumber, loanCancelReason, loanCancelReasonText);

				tempdata.IsCommonLoad = false;

				return result;
			}
			catch
			{
				tempdata.IsCommonLoad = false;
				return null;
			}
		}

		/// <summary>
		/// Loan PDF wrapper. Null on an empty body or any failure.
		/// </summary>
		public static async Task<byte[]> GetLoanPdf(string secNum)
		{
			var tempdata = Data;

			try
			{

				tempdata.IsCommonLoad = true;

				var cs = new ClientService();

				var result = await cs._getLoanPdf(secNum);

				tempdata.IsCommonLoad = false;

				return result;
			}
			catch
			{
				tempdata.IsCommonLoad = false;
				return null;
			}
		}

		/// <summary>
		/// Loads the cancel reasons. Null on failure.
		/// </summary>
		public static async Task<CancelReasonsDto> GetCancelReasons()
		{
			var tempdata = Data;

			try
			{

				tempdata.IsCommonLoad = true;

				var cs = new ClientService();

				var result = await cs._getCancelReasons();

				tempdata.IsCommonLoad = false;

				return result;
			}
			catch(Exception)
			{
				tempdata.IsCommonLoad = false;
				return null;
			}
		}

		/// <summary>
		/// The request is built by the caller and forwarded unchanged.
		/// </summary>
		public static async Task<ApplyPromocodeResponseDto> ApplyPromocode(MobileApplyPromocodeRequestDto request)
		{
			var tempdata = Data;

			try
			{

				tempdata.IsCommonLoad = true;

				var cs = new ClientService();

				var result = await cs._applyPromocode(request);

				tempdata.IsCommonLoad = false;

				return result;
			}
			catch
			{
				tempdata.IsCommonLoad = false;
                return null;
			}
		}

		public static async Task<ApplyPromoResponseDto> ApplyPromo(MobileApplyPromoRequestDto request)
		{
			var tempdata = Data;

			try
			{

				tempdata.IsCommonLoad = true;

				var cs = new ClientService();

				var result = await cs._applyPromo(request);

				tempdata.IsCommonLoad = false;

				return result;
			}
			catch
			{
				tempdata.IsCommonLoad = false;
                return null;
			}
		}

		/// <summary>
		/// Loan check wrapper. Null on failure.
		/// </summary>
		public static async Task<CheckLoanResponseDto> CheckLoan(CheckLoanRequestDto request)
		{
			var tempdata = Data;

			try
			{

				tempdata.IsCommonLoad = true;

				var cs = new ClientService();

				var result = await cs._checkLoan(request);

				tempdata.IsCommonLoad = false;

				return result;
			}
			catch
			{
				tempdata.IsCommonLoad = false;
				return null;
			}
		}

		/// <summary>
		/// Forwards to _applyPromocode2, which copies only three fields.
		/// </summary>
		public static async Task<ApplyPromocode2ResponseDto> ApplyPromocode2(ApplyPromocode2RequestDto request)
		{
			var tempdata = Data;

			try
			{

				tempdata.IsCommonLoad = true;

				var cs = new ClientService();

				var result = await cs._applyPromocode2(request);

				tempdata.IsCommonLoad = false;

				return result;
			}
			catch
			{
				tempdata.IsCommonLoad = false;
				return null;
			}
		}

		/// <summary>
		/// Calls the rating-based _createLoan overload.
		/// </summary>
		public static async Task<BaseResult> CreateLoan(string partner, string ratingLoan, IEnumerable<string> ranls, decimal amount, decimal profitPercent, decimal eMinLoan, string promoCode, string secretPromoDescription, bool useExtraPayment, string burks)
		{
			var tempdata = Data;

			try
			{

				tempdata.IsCommonLoad = true;

				var cs = new ClientService();

				var result = await cs._createLoan(partner, ratingLoan, ranls, amount, profitPercent, eMinLoan, promoCode, secretPromoDescription, useExtraPayment, burks);

				tempdata.IsCommonLoad = false;

				return result;
			}
			catch
			{
				tempdata.IsCommonLoad = false;
				return null;
			}
		}

		/// <summary>
		/// Bonus gift wrapper. Null on failure.
		/// </summary>
		public static async Task<Dto.BonusGiftProcess.BonusGiftProcessResultDto> BonusGiftProcessAsync(Dto.BonusGiftProcess.BonusGiftProcessRequestDto request)
		{
			var tempdata = Data;

			try
			{

				tempdata.IsCommonLoad = true;

				var cs = new ClientService();

				var result = await cs._bonusGiftProcess(request);

				tempdata.IsCommonLoad = false;

				return result;
			}
			catch
			{
				tempdata.IsCommonLoad = false;
				return null;
			}
		}

		/// <summary>
		/// Survey reply wrapper. Null on failure.
		/// </summary>
		public static async Task<BaseResult> SaveSurveyPartnerReply(Dto.Surveys.SurveyReply reply)
		{
			var tempdata = Data;

			try
			{

				tempdata.IsCommonLoad = true;

				var cs = new ClientService();

				var result = await cs._saveSurveyPartnerReply(reply);

				tempdata.IsCommonLoad = false;

				return result;
			}
			catch
			{
				tempdata.IsCommonLoad = false;
				return null;
			}
		}

		/// <summary>
		/// Fetches cover totals over HttpClient for the partner in Data.Client. GetAllData starts
		/// this alongside its other loads.
		/// </summary>
		private async Task<ClientCoverDto> _getCoversAsync()
		{
			var client = new HttpClient();
			var query = new MobileCoverRequestDto
			{
				DeviceId = Data.DeviceId,
				Token = Data.Token.Value,
				AndroidKey = _getAndroidPushToken(),
				AppleKey = _getIOSPushToken(),
				Partner = Data.Client.Partner
			};
			var content = new StringContent(JsonConvert.SerializeObject(query), Encoding.UTF8, "application/json");
			// The body is parsed whatever the status. The camelCase policy maps keys such as
			// "coverAll" to CoverAll.
			var result = await client.PostAsync(_baseUrl + "user/ClientCover", content);
			var json = await result.Content.ReadAsStringAsync();

			var options = new JsonSerializerOptions()
			{
				PropertyNamingPolicy = JsonNamingPolicy.CamelCase
			};
			return System.Text.Json.JsonSerializer.Deserialize<ClientCoverDto>(json, options);

		}


		/// <summary>
		/// Reads a single cover amount as a bare JSON number.
		/// </summary>
		private async Task<decimal> _getCoversExtraAsync()
		{
			try
			{
				var client = new HttpClient();
				var query = new MobileCoverRequestDto
				{
					DeviceId = Data.DeviceId,
					Token = Data.Token.Value,
					AndroidKey = _getAndroidPushToken(),
					AppleKey = _getIOSPushToken(),
					Partner = Data.Client.Partner
				};
				var content = new StringContent(JsonConvert.SerializeObject(query), Encoding.UTF8, "application/json");
				var result = await client.PostAsync(_baseUrl + "user/ClientCoverExtra", content);
				var json = await result.Content.ReadAsStringAsync();


				// Parsed with default options, so a body of 125.50 gives 125.50m, while a quoted
				// or empty body throws and GetCoversExtraAsync returns 0.
				return JsonSerializer.Deserialize<decimal>(json);
			}
			catch(Exception)
			{
				throw;
			}

		}

		/// <summary>
		/// Posts under the "Client/" path rather than "user/". The body comes back unparsed.
		/// </summary>
		private async Task<string> _getRaitingInfoUrlAsync()
		{
			var client = new HttpClient();
			var query = new MobileCoverRequestDto
			{
				DeviceId = Data.DeviceId,
				Token = Data.Token.Value,
				AndroidKey = _getAndroidPushToken(),
				AppleKey = _getIOSPushToken(),
				Partner = Data.Client.Partner
			};
			var content = new StringContent(JsonConvert.SerializeObject(query), Encoding.UTF8, "application/json");
			var result = await client.PostAsync(_baseUrl + "Client/GetRaitingInfoUrl", content);
			// The raw text is returned. If the server sends a JSON string, its quotes stay in the
			// result.
			return await result.Content.ReadAsStringAsync();
		}

		/// <summary>
		/// Fetches personal promos for the partner in Data.Client.
		/// </summary>
		private async Task<PersonalPromoDto> _getPersonalPromosAsync()
		{
			var client = new HttpClient();
			// Inside the initializer, Data on the right of "PartnerCode =" resolves to
			// ClientService.Data, because the request's own Data member is only being assigned
			// here.
			var query = new MobilePersonalPromoRequest
			{
				DeviceId = Data.DeviceId,
				Token = Data.Token.Value,
				AndroidKey = _getAndroidPushToken(),
				AppleKey = _getIOSPushToken(),
				Data = new PersonalPromoRequest { PartnerCode = Data.Client.Partner }
			};
			var content = new StringContent(JsonConvert.SerializeObject(query), Encoding.UTF8, "application/json");
			var result = await client.PostAsync(_baseUrl + "user/GetPersonalPromos", content);
			var json = await result.Content.ReadAsStringAsync();

			var options = new JsonSerializerOptions()
			{
				PropertyNamingPolicy = JsonNamingPolicy.CamelCase
			};
			return JsonSerializer.Deserialize<PersonalPromoDto>(json, options);
		}


		/// <summary>
		/// Public cover fetch. Null on failure, with the flag cleared.
		/// </summary>
		public static async Task<ClientCoverDto> GetCoversAsync()
		{
			var tempdata = Data;

			try
			{

				tempdata.IsCommonLoad = true;

				var cs = new ClientService();

				var result = await cs._getCoversAsync();

				tempdata.IsCommonLoad = false;

				return result;
			}
			catch (Exception)
			{
				tempdata.IsCommonLoad = false;
				return null;
			}
		}

		/// <summary>
		/// Public extra cover fetch.
		/// </summary>
		public static async Task<decimal> GetCoversExtraAsync()
		{
			var tempdata = Data;

			try
			{

				tempdata.IsCommonLoad = true;

				var cs = new ClientService();

				var result = await cs._getCoversExtraAsync();

				tempdata.IsCommonLoad = false;

				return result;
			}
			catch (Exception)
			{
				tempdata.IsCommonLoad = false;
				// A failure returns 0, which callers cannot tell apart from a real zero amount.
				return 0.0m;
			}
		}

		/// <summary>
		/// Returns the raw URL text, or null on failure.
		/// </summary>
		public static async Task<string> GetRaitingInfoUrlAsync()
		{
			var tempdata = Data;

			try
			{

				tempdata.IsCommonLoad = true;

				var cs = new ClientService();

				var result = await cs._getRaitingInfoUrlAsync();

				tempdata.IsCommonLoad = false;

				return result;
			}
			catch (Exception)
			{
				tempdata.IsCommonLoad = false;
				return null;
			}
		}

		/// <summary>
		/// Returns personal promos, or null on failure.
		/// </summary>
		public static async Task<PersonalPromoDto> GetPersonalPromosAsync()
		{
			var tempdata = Data;

			try
			{

				tempdata.IsCommonLoad = true;

				var cs = new ClientService();

				var result = await cs._getPersonalPromosAsync();

				tempdata.IsCommonLoad = false;

				return result;
			}
			catch (Exception)
			{
				tempdata.IsCommonLoad = false;
				return null;
			}
		}
	}
}
