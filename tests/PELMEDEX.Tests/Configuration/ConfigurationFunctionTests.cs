/*
 * Integration tests for the configuration helper functions. Each test opens a session on the
 * shared StandInFixture as a named user, then checks both the values returned and, through
 * _Fixture.Server, what the fixture's server stored. xUnit gives every test in the class the same
 * fixture instance, so changes one test makes stay in the server for the others. Examples are
 * carol's password, SalesTeam's members and uploaded files. The assertions rely on the fixture's
 * seeded users, skills, groups, languages and mailboxes. Sessions sit in using blocks, so each
 * connection closes even when an assert fails.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Threading;
using System.Linq;
using PELMEDEX.IceLib;
using PELMEDEX.IceLib.Configuration;
using PELMEDEX.IceLib.Configuration.DataTypes;
using PELMEDEX.IceLib.Configuration.Mailbox;
using PELMEDEX.IceLib.Configuration.Mailbox.Utility;
using PELMEDEX.IceLib.Configuration.ResponseManagement;
using PELMEDEX.Tests.Session;
using Xunit;

namespace PELMEDEX.Tests.Configuration
{
    public class ConfigurationFunctionTests : IClassFixture<StandInFixture>
    {
        private readonly StandInFixture _Fixture;

        public ConfigurationFunctionTests(StandInFixture fixture)
        {
            _Fixture = fixture;
        }

        [Fact]
        public void AdministratorSetsAUsersPasswordForItsNextLogin()
        {
            using (var session = _Fixture.Connect("alice", "alice-secret"))
            {
                var users = new UserConfigurationList(ConfigurationManager.GetInstance(session));
                // The list must cache before GetConfigurationList can be read. The list tests show
                // that an uncached list throws NotCachedException.
                users.StartCaching();
                var carol = users.GetConfigurationList().Single(u => u.ConfigurationId.Id == "carol");
                // A five-character password breaks the password policy and throws. The later value
                // carol-renewed1 passes it.
                Assert.Throws<IceLibPasswordPolicyViolationException>(() => carol.SetPassword("short", false));
                carol.SetPassword("carol-renewed1", true);
            }
            // After the change, carol's old password fails to connect and the new one works.
            // Dispose runs only if Connect were to succeed.
            Assert.ThrowsAny<Exception>(() => _Fixture.Connect("carol", "carol-secret1").Dispose());
            using (var again = _Fixture.Connect("carol", "carol-renewed1"))
            {
                Assert.Equal("carol", again.UserId);
            }
        }

        [Fact]
        public void ErrorInformationNamesAnUnknownSkillOrWrapUpCode()
        {
            using (var session = _Fixture.Connect("bob", "bob-secret"))
            {
                // For skills and wrap-up codes alike, GetErrorInformation returns an empty string
                // for a name that exists and a sentence naming the missing one otherwise.
                Assert.Equal(string.Empty, SkillConfiguration.GetErrorInformation(session, "Spanish"));
                Assert.Equal("There is no skill named 'Klingon'.", SkillConfiguration.GetErrorInformation(session, "Klingon"));
                Assert.Equal(string.Empty, WrapUpCodeConfiguration.GetErrorInformation(session, "No sale"));
                Assert.Equal("There is no wrap-up code named 'Maybe'.", WrapUpCodeConfiguration.GetErrorInformation(session, "Maybe"));
            }
        }

        [Fact]
        public void ServerFunctionsAnswerFromTheStore()
        {
            using (var session = _Fixture.Connect("alice", "alice-secret"))
            {
                var manager = ConfigurationManager.GetInstance(session);
                // These static helpers query the server through the session's manager rather than
                // through a cached list.
                Assert.True(ServerParameterConfigurationList.IsDialerEnabled(manager));

                Assert.True(AccessControlGroup.AreAccessControlGroupsInUse(manager));
                // For account codes alice sees exactly one access control group. Its children are
                // SalesTeam and SupportTeam, in that order.
                var everyone = AccessControlGroup.GetAccessControlGroupsForObjectType(manager, "alice", AccessControlGroupObjectType.AccountCode).Single();
                Assert.Equal(new[] { "SalesTeam", "SupportTeam" }, everyone.Children.Select(c => c.ConfigurationId.Id));
                // Assigning bob to the first child, SalesTeam, returns true, and the server then
                // holds "bob" as that group's Members value.
                Assert.True(AccessControlGroup.AssignToAccessControlGroup(manager, everyone.Children.First(), new[] { new ConfigurationId("bob") }, AccessControlGroupObjectType.AccountCode));
                Assert.Equal("bob", _Fixture.Server.GetConfigurationValue("accessControlGroup", "SalesTeam", "Members"));
                // An empty id array is rejected. ThrowsAny accepts ArgumentException or any type
                // derived from it.
                Assert.ThrowsAny<ArgumentException>(() => AccessControlGroup.AssignToAccessControlGroup(manager, everyone, new ConfigurationId[0], AccessControlGroupObjectType.AccountCode));

                var languages = SystemConfiguration.GetSupportedLanguages(manager).Single();
                Assert.Equal("en-US", languages.DefaultLanguage.Name);
                Assert.Equal(3, languages.Languages.Count);
                // The predicate passes if at least one time zone matches both the id and the
                // display text.
                Assert.Contains(SystemConfiguration.GetTimeZones(manager, TimeZoneDisplayNameType.Normal), z => z.Id == "Eastern Standard Time" && z.DisplayName.Contains("Eastern Time"));

                Assert.Equal(3, AnalyzerKeywordConfiguration.GetSupportedAnalyzerLanguages(manager).Count);
                Assert.Equal(0.5f, new AnalyzerKeywordSetConfigurationList(manager).GetKeywordAccuracy("hello", new Collection<string> { "hello", "hi" }, null, new Collection<string> { "hell", "halo" }, null, "en-US"));
                // Keyword counts are gathered per language for the two keyword sets named here.
                // The en-US total of 4 is above the limit of 3, so ExceedsKeywordCountLimit is
                // true.
                var counts = AnalyzerKeywordSetConfigurationList.GetKeywordCountInformation(manager, new[]
                {
                    new AnalyzerKeywordSetChannelRelationship(AnalyzerKeywordSetChannelType.Agent, new ConfigurationId("Greetings")),
                    new AnalyzerKeywordSetChannelRelationship(AnalyzerKeywordSetChannelType.Agent, new ConfigurationId("Complaints")),
                });
                Assert.Equal(3, counts.KeywordCountLimit);
                // A new CultureInfo works as the key because CultureInfo equality compares the
                // culture, not the instance.
                var english = counts.TotalKeywordCountsPerLanguage[new System.Globalization.CultureInfo("en-US")];
                Assert.Equal(4, english.TotalKeywordCount);
                Assert.True(english.ExceedsKeywordCountLimit);

                Assert.Equal(new[] { "AfterHoursIvr", "CustomIvrMenu" }, SecureInputFormConfiguration.GetIvrHandlers(manager));
            }
        }

        [Fact]
        public void ClientTemplatesArePublishedAndMailboxSettingsRetrieved()
        {
            using (var session = _Fixture.Connect("bob", "bob-secret"))
            {
                var manager = ConfigurationManager.GetInstance(session);
                var template = new ConfigurationId("AgentLayout");
                // Publishing to one user returns a single result. The role and workgroup variants
                // return a collection, and each test takes its only entry.
                Assert.True(UserConfiguration.PublishClientTemplate(manager, template, "dave", "client").Succeeded);
                Assert.True(RoleConfiguration.PublishClientTemplate(manager, template, "Agent", "client").Single().Succeeded);
                // A missing workgroup does not throw. The failure and its message come back inside
                // the result.
                var refused = WorkgroupConfiguration.PublishClientTemplate(manager, template, "Nowhere", "client").Single();
                Assert.False(refused.Succeeded);
                Assert.Equal("There is no Workgroup 'Nowhere'.", refused.ErrorMessage);
                // The successful user publish stored the template id as dave's ClientTemplate on
                // the server.
                Assert.Equal("AgentLayout", _Fixture.Server.GetConfigurationValue("user", "dave", "ClientTemplate"));

                var imap = UserConfigurationList.RetrievePropertiesForMailboxSettings(manager, new ImapSmtpMailboxSettings("Sales", "sales@standin.localhost", "imap.standin.localhost", "sales", "secret"));
                Assert.Equal("IMAP:sales@imap.standin.localhost", imap.MailboxMoniker);
                // Only the user id is passed. The email address and display name come back from
                // the server's record for alice.
                var store = WorkgroupConfigurationList.RetrievePropertiesForMailboxSettings(manager, new InteractionMessageStoreMailboxSettings("alice"));
                Assert.Equal("alice@standin.localhost", store.EmailAddress);
                Assert.Equal("Alice Stand-In", store.DisplayName);
            }
        }

        [Fact]
        public void MailboxUtilitiesWorkOnTheServersMailboxes()
        {
            using (var session = _Fixture.Connect("dave", "dave-secret1"))
            {
                var mailboxes = new MailboxUtilities(ConfigurationManager.GetInstance(session));
                // Assert.Equal on sequences compares element by element, so the order of the
                // mailbox types matters too.
                Assert.Equal(new[] { EnabledMailboxType.InteractionMessageStore, EnabledMailboxType.Imap }, mailboxes.GetEnabledMailboxTypes());
                Assert.True(mailboxes.GetImapServers().Single().SupportsProxyAuthentication);
                Assert.Equal(new[] { "Company Directory", "Partners" }, mailboxes.GetSearchableDirectories());
                Assert.Equal(new[] { "alice@standin.localhost", "bob@standin.localhost" }, mailboxes.GetInteractionMessageStoreMailboxes().Select(m => m.EmailAddress));
                Assert.Equal(new[] { "Inbox", "Sent Items", "Drafts" }, mailboxes.GetMailboxFolders(new GetMailboxFoldersParameters("IMS:alice")));
                // TestMoniker and OpenMailbox report the outcome as a bool instead of throwing.
                // bob's moniker passes and an unknown user's fails.
                Assert.True(mailboxes.TestMoniker(new TestMonikerParameters("IMS:bob")));
                Assert.False(mailboxes.OpenMailbox(new OpenMailboxParameters("IMS:nobody")));
                // Searching Company Directory by the address prefix "sales@" finds exactly one
                // entry.
                Assert.Equal("Sales mailbox", mailboxes.SearchDirectories(new SearchDirectoriesParameters("sales@", SearchDirectoryType.Address, "Company Directory")).Single().DisplayName);
                Assert.True(mailboxes.SendEmail(new SendEmailParameters(new[] { "bob@standin.localhost" }, "Hello", "Hi Bob")));
                // Sending is refused with false, not an exception, for this recipient on an
                // .invalid domain.
                Assert.False(mailboxes.SendEmail(new SendEmailParameters(new[] { "stranger@example.invalid" }, "Hello", "Hi")));
            }
        }

        [Fact]
        public void ImageResourcesUploadAndDownload()
        {
            using (var session = _Fixture.Connect("alice", "alice-secret"))
            {
                var manager = ConfigurationManager.GetInstance(session);
                var images = new ImageResourceConfigurationList(manager);
                // A new object is edited as CreateObject, PrepareForEdit, set the id and values,
                // then Commit. Every configuration object in these tests is edited in this order.
                var logo = images.CreateObject();
                logo.PrepareForEdit();
                logo.SetConfigurationId("CompanyLogo");
                logo.Category.Value = new ConfigurationId("Logos");
                // Committing without an image throws InvalidOperationException. After SetImage the
                // same object commits, and the server holds exactly the uploaded bytes.
                Assert.Throws<InvalidOperationException>(() => logo.Commit());
                // The test checks only that these bytes survive the upload and download unchanged.
                var picture = new byte[] { 0x89, 0x50, 0x4E, 0x47, 1, 2, 3, 4 };
                logo.ImageResource.SetImage(new MemoryStream(picture));
                logo.Commit();
                Assert.Equal(picture, _Fixture.Server.GetFile("CompanyLogo"));

                var listed = new ImageResourceConfigurationList(manager);
                // A listed resource carries its settings. The test reads its image bytes only
                // after DownloadResourceAsync has signalled completion through the callback.
                listed.StartCaching();
                var stored = listed.GetConfigurationList().Single(i => i.ConfigurationId.Id == "CompanyLogo");
                var done = new ManualResetEvent(false);
                stored.DownloadResourceAsync((s, e) => done.Set(), null);
                Assert.True(done.WaitOne(5000));
                // After the download ImageStream is a MemoryStream, so ToArray returns its whole
                // content.
                Assert.Equal(picture, ((MemoryStream)stored.ImageResource.ImageStream).ToArray());

                // An edit of a stored resource whose image was not downloaded keeps the image.
                var relisted = new ImageResourceConfigurationList(manager);
                relisted.StartCaching();
                var described = relisted.GetConfigurationList().Single(i => i.ConfigurationId.Id == "CompanyLogo");
                described.PrepareForEdit();
                described.Description.Value = "Our logo";
                // The commit changes the Description on the server and leaves the stored file byte
                // for byte as it was.
                described.Commit();
                Assert.Equal("Our logo", _Fixture.Server.GetConfigurationValue("imageResource", "CompanyLogo", "Description"));
                Assert.Equal(picture, _Fixture.Server.GetFile("CompanyLogo"));

                var uncategorized = images.CreateObject();
                // A new object's image stream is empty rather than null.
                Assert.Equal(0, uncategorized.ImageResource.ImageStream.Length);
                uncategorized.PrepareForEdit();
                uncategorized.SetConfigurationId("Banner");
                uncategorized.Category.Value = new ConfigurationId("Banners");
                uncategorized.ImageResource.SetImage(new MemoryStream(picture));
                // Unlike Logos, the Banners category is refused at commit. The refusal is the
                // server's IceLibException with its own message, not the InvalidOperationException
                // of a missing image.
                Assert.Equal("The image resource has no category.", Assert.Throws<IceLibException>(() => uncategorized.Commit()).Message);
            }
        }

        [Fact]
        public void ResponseManagementDocumentsUploadDownloadAndDelete()
        {
            using (var session = _Fixture.Connect("bob", "bob-secret"))
            {
                var manager = ConfigurationManager.GetInstance(session);
                var documents = new ResponseManagementDocumentConfigurationList(manager);
                var greetings = documents.CreateObject();
                // The new document is given content before the commit, and the commit stores it on
                // the server as a file under the object's id.
                greetings.SetDocument(new ResponseManagementDocument("Greetings"));
                greetings.PrepareForEdit();
                greetings.SetConfigurationId("Greetings");
                greetings.Document.AddDocumentItem(new ResponseManagementCategoryDocumentItem("Openers"));
                greetings.Commit();
                Assert.NotNull(_Fixture.Server.GetFile("Greetings"));

                var listed = new ResponseManagementDocumentConfigurationList(manager);
                listed.StartCaching();
                var stored = listed.GetConfigurationList().Single(d => d.ConfigurationId.Id == "Greetings");
                // A listed document needs DownloadDocument before its items can be read. The call
                // fills Document before returning, so its single category can be read at once.
                stored.DownloadDocument();
                Assert.Equal("Openers", ((ResponseManagementCategoryDocumentItem)stored.Document.DocumentItems.Single()).Title);

                // A cancelled edit of an item leaves the document as it was.
                var downloaded = stored.Document.GetXmlRepresentation();
                stored.PrepareForEdit();
                ((ResponseManagementCategoryDocumentItem)stored.Document.DocumentItems.Single()).AddDocumentItem(new ResponseManagementEntryDocumentItem(ResponseManagementEntryDocumentItemType.Text, "Hello", "Hello there"));
                stored.CancelEdit();
                Assert.Empty(((ResponseManagementCategoryDocumentItem)stored.Document.DocumentItems.Single()).DocumentItems);
                Assert.Equal(downloaded, stored.Document.GetXmlRepresentation());

                // Delete removes both the stored file and the configuration record.
                stored.Delete();
                Assert.Null(_Fixture.Server.GetFile("Greetings"));
                Assert.Null(_Fixture.Server.GetConfigurationValue("responseManagementDocument", "Greetings", "id"));
                // An id containing a slash is rejected when it is set, before any commit.
                Assert.Throws<ArgumentException>(() => documents.CreateObject().SetConfigurationId("bad/name"));
            }
        }
    }
}
