// Part of the stand-in for the game's servers: its own certificate authority and the TLS certificate for the game's https host.
using System;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace StandIn
{
    public static class Certs
    {
        public static readonly string[] Hosts = { "game-server.example", "api.example", "www.game-host.example", "thumbs.example", "lobby01.example", "localhost" };
        public static readonly string[] Addresses = { "203.0.113.10", "127.0.0.1" };

        public static string DefaultDir()
        {
            string d = Environment.GetEnvironmentVariable("STANDIN_CERT_DIR");
            if (!string.IsNullOrEmpty(d)) return d;
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "standin-server");
        }

        /// <summary>Writes ca.pem (the authority to trust) and server.pfx (the host certificate with its key) unless they exist.</summary>
        public static void Make(string dir)
        {
            Directory.CreateDirectory(dir);
            string caPath = Path.Combine(dir, "ca.pem"), pfxPath = Path.Combine(dir, "server.pfx");
            if (File.Exists(caPath) && File.Exists(pfxPath)) return;
            var now = DateTimeOffset.UtcNow.AddDays(-1);
            using var caKey = RSA.Create(2048);
            var caReq = new CertificateRequest("CN=Stand-in Game Servers CA, O=Stand-in", caKey, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            caReq.CertificateExtensions.Add(new X509BasicConstraintsExtension(true, true, 0, true));
            caReq.CertificateExtensions.Add(new X509KeyUsageExtension(X509KeyUsageFlags.KeyCertSign | X509KeyUsageFlags.CrlSign, true));
            caReq.CertificateExtensions.Add(new X509SubjectKeyIdentifierExtension(caReq.PublicKey, false));
            using var ca = caReq.CreateSelfSigned(now, now.AddYears(20));

            using var key = RSA.Create(2048);
            var req = new CertificateRequest("CN=game-server.example, O=Stand-in", key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            req.CertificateExtensions.Add(new X509BasicConstraintsExtension(false, false, 0, false));
            req.CertificateExtensions.Add(new X509KeyUsageExtension(X509KeyUsageFlags.DigitalSignature | X509KeyUsageFlags.KeyEncipherment, true));
            req.CertificateExtensions.Add(new X509EnhancedKeyUsageExtension(new OidCollection { new Oid("1.3.6.1.5.5.7.3.1") }, false));
            var san = new SubjectAlternativeNameBuilder();
            foreach (string h in Hosts) san.AddDnsName(h);
            foreach (string a in Addresses) san.AddIpAddress(IPAddress.Parse(a));
            req.CertificateExtensions.Add(san.Build());
            req.CertificateExtensions.Add(new X509SubjectKeyIdentifierExtension(req.PublicKey, false));
            req.CertificateExtensions.Add(X509AuthorityKeyIdentifierExtension.CreateFromCertificate(ca, true, false));
            using var leaf = req.Create(ca, now, now.AddYears(10), RandomNumberGenerator.GetBytes(16));
            using var withKey = leaf.CopyWithPrivateKey(key);
            File.WriteAllBytes(pfxPath, withKey.Export(X509ContentType.Pfx));
            File.WriteAllText(caPath, ca.ExportCertificatePem() + "\n");
        }

        public static X509Certificate2 LoadServer(string dir)
        {
            string pfx = Path.Combine(dir, "server.pfx");
            if (!File.Exists(pfx)) Make(dir);
            return X509CertificateLoader.LoadPkcs12FromFile(pfx, null);
        }
    }
}
