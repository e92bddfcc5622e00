#!/usr/bin/env python3
"""Stand-in for Launchpad's web API (not Launchpad): answers, on 127.0.0.1, only the two calls
cubeget's PPA fetcher makes, from the PPAs listed in launchpad-ppas.json beside this file.

  GET /1.0/~OWNER/+archive/ubuntu/NAME                                       the PPA
  GET /1.0/~OWNER/+archive/ubuntu/NAME?ws.op=getPublishedSources&status=Published  its sources

An unknown PPA answers 404. Usage: python3 stubs/launchpad.py PORT
Point cubeget at it with "launchpad-api=http://127.0.0.1:PORT/1.0/" in data/config/config.
"""
import json, os, re, sys
from http.server import BaseHTTPRequestHandler, HTTPServer
from urllib.parse import urlsplit, parse_qs

PPAS = json.load(open(os.path.join(os.path.dirname(os.path.abspath(__file__)), "launchpad-ppas.json")))


class Handler(BaseHTTPRequestHandler):
    def do_GET(self):
        url = urlsplit(self.path)
        m = re.fullmatch(r"/1\.0/~([^/]+)/\+archive/ubuntu/([^/]+)", url.path)
        ppa = PPAS.get(m.group(1) + "/" + m.group(2)) if m else None
        if ppa is None:
            return self.answer(404, "text/plain", "Object: not found")
        base = "http://%s:%d/1.0/" % self.server.server_address
        query = parse_qs(url.query)
        if query.get("ws.op") == ["getPublishedSources"]:
            entries = [{"source_package_name": source, "source_package_version": version,
                        "status": "Published", "distro_series_link": base + "ubuntu/" + series}
                       for series, sources in ppa["published"].items() for source, version in sources]
            body = {"start": 0, "total_size": len(entries), "entries": entries}
        else:
            body = {"name": m.group(2), "displayname": ppa["displayname"],
                    "description": ppa.get("description", ""), "self_link": base + url.path[len("/1.0/"):]}
        self.answer(200, "application/json", json.dumps(body))

    def answer(self, code, kind, text):
        data = text.encode()
        self.send_response(code)
        self.send_header("Content-Type", kind)
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)


if __name__ == "__main__":
    HTTPServer(("127.0.0.1", int(sys.argv[1])), Handler).serve_forever()
