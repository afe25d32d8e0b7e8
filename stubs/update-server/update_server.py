#!/usr/bin/env python3
"""Stand-in for the vendor's update server, to try the update offer and the updater on this machine.

Started by hand: python3 stubs/update-server/update_server.py <port> <package.zip> <package version> <cert.pem> <key.pem>
- POST .../api?action=AppUpdate with {"Version": n, "Scenery": s} gets
  {"Version": v, "Url": "https://127.0.0.1:<port + 1>/<package file name>"} when v > n, else {"Version": n, "Url": ""}.
- GET of the package file name serves the package; over https, with the certificate given, on port + 1.
- Any other GET (the programs' connection check, reaching it through http_proxy) gets 200.
Each request is printed.
"""
import json
import os
import ssl
import sys
import threading
from http.server import BaseHTTPRequestHandler, HTTPServer

port, package, version, cert, key = int(sys.argv[1]), sys.argv[2], int(sys.argv[3]), sys.argv[4], sys.argv[5]
name = os.path.basename(package)


class Handler(BaseHTTPRequestHandler):
    def do_POST(self):
        body = self.rfile.read(int(self.headers.get('Content-Length', 0))).decode('utf-8')
        print(self.command, self.path, body, flush=True)
        if 'action=AppUpdate' not in self.path:
            self.send_error(404)
            return
        asked = json.loads(body)['Version']
        if version > asked:
            answer = {'Version': version, 'Url': 'https://127.0.0.1:%d/%s' % (port + 1, name)}
        else:
            answer = {'Version': asked, 'Url': ''}
        self.reply(json.dumps(answer).encode('utf-8'), 'application/json')

    def do_GET(self):
        print(self.command, self.path, flush=True)
        # A request through the proxy carries the whole URL as its path.
        if self.path.endswith('/' + name):
            with open(package, 'rb') as f:
                self.reply(f.read(), 'application/zip')
        else:
            self.reply(b'OK', 'text/plain')

    def reply(self, data, content_type):
        self.send_response(200)
        self.send_header('Content-Type', content_type)
        self.send_header('Content-Length', str(len(data)))
        self.end_headers()
        self.wfile.write(data)


secure = HTTPServer(('127.0.0.1', port + 1), Handler)
context = ssl.SSLContext(ssl.PROTOCOL_TLS_SERVER)
context.load_cert_chain(cert, key)
secure.socket = context.wrap_socket(secure.socket, server_side=True)
threading.Thread(target=secure.serve_forever, daemon=True).start()
HTTPServer(('127.0.0.1', port), Handler).serve_forever()
