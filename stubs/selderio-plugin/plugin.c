/* Stand-in for the native signing plugin selderio-plugin.dll, which can't be had here; the real work is done
 * with OpenSSL. Build: gcc -shared -fPIC -O2 -o selderio-plugin.dll plugin.c -lcrypto -lcjson
 *
 * Store: the folder $SELDERIO_STORE. Each certificate is a PEM file NAME.crt with its private key NAME.key (PEM,
 * possibly encrypted; the passphrase is the container PIN) beside it. Certificates in the subfolder hardware/ are
 * hardware ones (IsHardware true) and never open without their PIN.
 *
 * Every export is char *Name(const char *param): param is UTF-8 JSON, the answer a malloc'ed UTF-8 JSON string
 * (the caller frees it with free()), NULL on failure. Thumbprint = SHA-1 of the DER, upper-case hex (compared
 * case-insensitively). Certificate object: {"Thumbprint","Subject","Issuer","ValidFrom","ValidTo","IsHardware"},
 * dates as yyyy-MM-ddTHH:mm:ssZ (UTC).
 *   CertificatesList(ignored)            -> [certificate object, ...]
 *   FindCertificate({"Thumbprint"})      -> certificate object
 *   CertificateToBase64({"Thumbprint"})  -> {"Certificate":"<base64 DER>"}
 *   TryWithoutPin({"Thumbprint"})        -> {"Result":bool}  key opens without PIN (never for hardware)
 *   FindContainer({"Thumbprint","Pin"})  -> {"Result":bool}  key opens with Pin
 *   SignHashArray({"Thumbprint","Pin","Hashes":[{"Id","Hash":"<base64 SHA-256 digest>"},...]})
 *                                        -> [{"Id","Signature":"<base64 RSA PKCS#1 v1.5 / SHA-256>"},...]
 */
#include <dirent.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <time.h>
#include <unistd.h>
#include <cjson/cJSON.h>
#include <openssl/err.h>
#include <openssl/pem.h>
#include <openssl/rsa.h>
#include <openssl/x509.h>

typedef struct { X509 *x; char tp[41], key[4096]; int hw; } found;

static void thumb(X509 *x, char *out)
{
    unsigned char d[20];
    unsigned int n = 0;
    X509_digest(x, EVP_sha1(), d, &n);
    for (unsigned int i = 0; i < n; i++) sprintf(out + 2 * i, "%02X", d[i]);
}

static void add_name(cJSON *o, const char *k, X509_NAME *nm)
{
    BIO *b = BIO_new(BIO_s_mem());
    char *p;
    X509_NAME_print_ex(b, nm, 0, XN_FLAG_RFC2253 & ~ASN1_STRFLGS_ESC_MSB);
    long n = BIO_get_mem_data(b, &p);
    char *s = strndup(p, n);
    cJSON_AddStringToObject(o, k, s);
    free(s);
    BIO_free(b);
}

static void add_time(cJSON *o, const char *k, const ASN1_TIME *t)
{
    struct tm tm;
    char s[32] = "";
    if (ASN1_TIME_to_tm(t, &tm)) strftime(s, sizeof s, "%Y-%m-%dT%H:%M:%SZ", &tm);
    cJSON_AddStringToObject(o, k, s);
}

static cJSON *cert_json(X509 *x, const char *tp, int hw)
{
    cJSON *o = cJSON_CreateObject();
    cJSON_AddStringToObject(o, "Thumbprint", tp);
    add_name(o, "Subject", X509_get_subject_name(x));
    add_name(o, "Issuer", X509_get_issuer_name(x));
    add_time(o, "ValidFrom", X509_get0_notBefore(x));
    add_time(o, "ValidTo", X509_get0_notAfter(x));
    cJSON_AddBoolToObject(o, "IsHardware", hw);
    return o;
}

/* Walks the store: adds every certificate to list, or (list NULL) finds the one with thumbprint tp into f. */
static int scan(const char *tp, cJSON *list, found *f)
{
    const char *root = getenv("SELDERIO_STORE");
    int hit = 0;
    if (!root) return -1;
    for (int hw = 0; hw < 2; hw++) {
        char dir[4096];
        struct dirent **e;
        snprintf(dir, sizeof dir, "%s%s", root, hw ? "/hardware" : "");
        int n = scandir(dir, &e, NULL, alphasort);
        for (int i = 0; i < n; i++) {
            size_t l = strlen(e[i]->d_name);
            char path[8192], t[41];
            X509 *x = NULL;
            if (!hit && l > 4 && !strcmp(e[i]->d_name + l - 4, ".crt")) {
                snprintf(path, sizeof path, "%s/%s", dir, e[i]->d_name);
                FILE *fp = fopen(path, "r");
                if (fp) { x = PEM_read_X509(fp, NULL, NULL, NULL); fclose(fp); }
            }
            if (x) {
                thumb(x, t);
                if (list) cJSON_AddItemToArray(list, cert_json(x, t, hw));
                else if (!strcasecmp(t, tp)) {
                    strcpy(path + strlen(path) - 3, "key");
                    snprintf(f->key, sizeof f->key, "%s", path);
                    strcpy(f->tp, t);
                    f->x = x, f->hw = hw, hit = 1, x = NULL;
                }
                X509_free(x);
            }
            free(e[i]);
        }
        if (n >= 0) free(e);
    }
    ERR_clear_error();
    return hit;
}

/* Parses param and finds its certificate (and, if need_key, its key file); the caller frees both. */
static cJSON *lookup(const char *param, found *f, int need_key)
{
    cJSON *j = cJSON_Parse(param ? param : "");
    const char *tp = cJSON_GetStringValue(cJSON_GetObjectItemCaseSensitive(j, "Thumbprint"));
    if (tp && scan(tp, NULL, f) == 1) {
        if (!need_key || !access(f->key, R_OK)) return j;
        X509_free(f->x);
    }
    cJSON_Delete(j);
    return NULL;
}

static int pin_cb(char *buf, int size, int rw, void *u)
{
    const char *pin = u;
    int n = pin ? (int)strlen(pin) : 0;
    (void)rw;
    if (!n || n > size) return -1;
    memcpy(buf, pin, n);
    return n;
}

static EVP_PKEY *open_key(found *f, const char *pin)
{
    EVP_PKEY *k = NULL;
    FILE *fp;
    if (f->hw && (!pin || !*pin)) return NULL;
    if ((fp = fopen(f->key, "r"))) {
        k = PEM_read_PrivateKey(fp, NULL, pin_cb, (void *)pin);
        fclose(fp);
    }
    if (k && X509_check_private_key(f->x, k) != 1) { EVP_PKEY_free(k); k = NULL; }
    ERR_clear_error();
    return k;
}

static const char *pin_of(cJSON *j) { return cJSON_GetStringValue(cJSON_GetObjectItemCaseSensitive(j, "Pin")); }

static char *print(cJSON *o)
{
    char *s = o ? cJSON_PrintUnformatted(o) : NULL;
    cJSON_Delete(o);
    return s;
}

static char *b64(const unsigned char *d, int n)
{
    char *s = malloc(4 * ((n + 2) / 3) + 1);
    if (s) EVP_EncodeBlock((unsigned char *)s, d, n);
    return s;
}

char *CertificatesList(const char *param)
{
    cJSON *list;
    (void)param;
    if (!getenv("SELDERIO_STORE")) return NULL;
    scan(NULL, list = cJSON_CreateArray(), NULL);
    return print(list);
}

char *FindCertificate(const char *param)
{
    found f;
    cJSON *j = lookup(param, &f, 0);
    if (!j) return NULL;
    cJSON_Delete(j);
    j = cert_json(f.x, f.tp, f.hw);
    X509_free(f.x);
    return print(j);
}

char *CertificateToBase64(const char *param)
{
    found f;
    unsigned char *der = NULL;
    char *s = NULL;
    cJSON *j = lookup(param, &f, 0), *o = NULL;
    if (!j) return NULL;
    int n = i2d_X509(f.x, &der);
    if (n > 0 && (s = b64(der, n))) {
        o = cJSON_CreateObject();
        cJSON_AddStringToObject(o, "Certificate", s);
    }
    free(s);
    OPENSSL_free(der);
    X509_free(f.x);
    cJSON_Delete(j);
    return print(o);
}

static char *try_pin(const char *param, int use_pin)
{
    found f;
    cJSON *j = lookup(param, &f, 1), *o;
    if (!j) return NULL;
    EVP_PKEY *k = open_key(&f, use_pin ? pin_of(j) : NULL);
    o = cJSON_CreateObject();
    cJSON_AddBoolToObject(o, "Result", k != NULL);
    EVP_PKEY_free(k);
    X509_free(f.x);
    cJSON_Delete(j);
    return print(o);
}

char *TryWithoutPin(const char *param) { return try_pin(param, 0); }

char *FindContainer(const char *param) { return try_pin(param, 1); }

char *SignHashArray(const char *param)
{
    found f;
    cJSON *j = lookup(param, &f, 1), *out = NULL, *h;
    if (!j) return NULL;
    EVP_PKEY *k = open_key(&f, pin_of(j));
    cJSON *hs = cJSON_GetObjectItemCaseSensitive(j, "Hashes");
    if (k && cJSON_IsArray(hs)) {
        out = cJSON_CreateArray();
        cJSON_ArrayForEach(h, hs) {
            const char *id = cJSON_GetStringValue(cJSON_GetObjectItemCaseSensitive(h, "Id"));
            const char *hb = cJSON_GetStringValue(cJSON_GetObjectItemCaseSensitive(h, "Hash"));
            unsigned char d[80], sig[2048];
            size_t sl = sizeof sig;
            int n = -1;
            char *s = NULL;
            EVP_PKEY_CTX *c = NULL;
            if (id && hb && strlen(hb) <= 100) {
                int l = (int)strlen(hb);
                n = EVP_DecodeBlock(d, (const unsigned char *)hb, l);
                while (n > 0 && l > 0 && hb[l - 1] == '=') n--, l--;
            }
            if (n == 32 && (c = EVP_PKEY_CTX_new(k, NULL)) && EVP_PKEY_sign_init(c) > 0
                && EVP_PKEY_CTX_set_rsa_padding(c, RSA_PKCS1_PADDING) > 0
                && EVP_PKEY_CTX_set_signature_md(c, EVP_sha256()) > 0
                && EVP_PKEY_sign(c, sig, &sl, d, 32) > 0)
                s = b64(sig, (int)sl);
            EVP_PKEY_CTX_free(c);
            if (!s) { cJSON_Delete(out); out = NULL; break; }
            cJSON *o = cJSON_CreateObject();
            cJSON_AddStringToObject(o, "Id", id);
            cJSON_AddStringToObject(o, "Signature", s);
            cJSON_AddItemToArray(out, o);
            free(s);
        }
    }
    ERR_clear_error();
    EVP_PKEY_free(k);
    X509_free(f.x);
    cJSON_Delete(j);
    return print(out);
}
