#!/usr/bin/env python3
"""Stand-in for a Debian package archive and the screenshots server (not a real mirror): builds a
small sample archive of tiny .debs made with dpkg-deb, then serves it on 127.0.0.1.

Any repository line reaches it: a request is answered by its path alone, whether it comes as to a
plain server or as to an HTTP proxy (an absolute URL), and whatever host it names.
  .../dists/SUITE/Release                                the sample Release, for any suite
  .../dists/SUITE/COMPONENT/binary-ARCH/Packages.gz      the sample index, for any suite and arch
  .../pool/...                                           the .debs
  .../screenshot/PACKAGE                                 a small PNG for the package

Usage: python3 stubs/archive.py PORT [FOLDER]   (the archive is built in FOLDER, else a temp dir)
Point a project at it with aria-http=http://127.0.0.1:PORT in data/config/config (the index and
package downloads), and start cubeget with http_proxy=http://127.0.0.1:PORT (the screenshots).
"""
import gzip, hashlib, os, re, struct, subprocess, sys, tempfile, zlib
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import urlsplit

# name, version, section, other control fields; hello-tools comes in two versions
PACKAGES = [
    ("libhello1", "1.1-1", "libs", {}),
    ("hello-tools", "1.0-1", "utils", {"Depends": "libhello1"}),
    ("hello-tools", "1.2-1", "utils", {"Depends": "libhello1 (>= 1.0)"}),
    ("hello-greeter", "2.0-1", "games", {"Provides": "greeter"}),
    ("hello-extra", "0.3-1", "net", {"Depends": "hello-tools | hello-alt, greeter", "Pre-Depends": "libhello1"}),
    ("hello-doc", "1.0-1", "doc", {"Depends": "hello-tools (= 1.2-1)"}),
]


def build(root):
    entries = []
    for name, version, section, fields in PACKAGES:
        src = tempfile.mkdtemp()
        os.makedirs(os.path.join(src, "DEBIAN"))
        os.makedirs(os.path.join(src, "usr/share/doc", name))
        open(os.path.join(src, "usr/share/doc", name, "README"), "w").write("%s %s, a sample package.\n" % (name, version))
        control = ["Package: " + name, "Version: " + version, "Architecture: all", "Section: " + section,
                   "Priority: optional", "Maintainer: cubeget stand-in <stand-in@localhost>"]
        control += ["%s: %s" % kv for kv in fields.items()]
        control += ["Description: %s, a sample package" % name, " It holds only a README."]
        open(os.path.join(src, "DEBIAN/control"), "w").write("\n".join(control) + "\n")
        rel = "pool/main/%s/%s/%s_%s_all.deb" % (name[0], name, name, version)
        os.makedirs(os.path.dirname(os.path.join(root, rel)), exist_ok=True)
        subprocess.run(["dpkg-deb", "--root-owner-group", "-Zgzip", "--build", src, os.path.join(root, rel)],
                       check=True, stdout=subprocess.DEVNULL)
        data = open(os.path.join(root, rel), "rb").read()
        stanza = control[:-2] + ["Installed-Size: 4", "Filename: " + rel, "Size: %d" % len(data),
                                 "MD5sum: " + hashlib.md5(data).hexdigest(),
                                 "SHA256: " + hashlib.sha256(data).hexdigest()] + control[-2:]
        entries.append("\n".join(stanza) + "\n")
    os.makedirs(os.path.join(root, "dists"), exist_ok=True)
    with gzip.open(os.path.join(root, "dists/Packages.gz"), "wb") as f:
        f.write("\n".join(entries).encode())
    open(os.path.join(root, "dists/Release"), "w").write(
        "Origin: cubeget stand-in\nLabel: sample\nArchitectures: all amd64 arm64 i386\nComponents: main\n")


def png(name):
    r, g, b = hashlib.md5(name.encode()).digest()[:3]
    width, height = 160, 120
    raw = b"".join(b"\x00" + bytes((r, g, b)) * width for _ in range(height))
    chunk = lambda t, d: struct.pack(">I", len(d)) + t + d + struct.pack(">I", zlib.crc32(t + d) & 0xffffffff)
    return (b"\x89PNG\r\n\x1a\n" + chunk(b"IHDR", struct.pack(">IIBBBBB", width, height, 8, 2, 0, 0, 0)) +
            chunk(b"IDAT", zlib.compress(raw)) + chunk(b"IEND", b""))


class Handler(BaseHTTPRequestHandler):
    def find(self):
        path = urlsplit(self.path).path
        if "/screenshot/" in path:
            return png(path.rsplit("/", 1)[1])
        if re.search(r"/dists/[^/]+/Release$", path):
            rel = "dists/Release"
        elif re.search(r"/dists/.+/Packages\.gz$", path):
            rel = "dists/Packages.gz"
        elif "/pool/" in path:
            rel = path[path.index("/pool/") + 1:]
        else:
            return None
        file = os.path.join(self.server.root, rel)
        return open(file, "rb").read() if ".." not in rel and os.path.isfile(file) else None

    def do_GET(self, body=True):
        data = self.find()
        self.send_response(200 if data is not None else 404)
        self.send_header("Content-Length", str(len(data) if data is not None else 0))
        self.end_headers()
        if body and data is not None:
            self.wfile.write(data)

    def do_HEAD(self):
        self.do_GET(body=False)


if __name__ == "__main__":
    root = sys.argv[2] if len(sys.argv) > 2 else tempfile.mkdtemp()
    build(root)
    server = ThreadingHTTPServer(("127.0.0.1", int(sys.argv[1])), Handler)
    server.root = root
    print("serving the sample archive from %s on 127.0.0.1:%s" % (root, sys.argv[1]), flush=True)
    server.serve_forever()
