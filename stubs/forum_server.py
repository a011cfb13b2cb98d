"""Stand-in for the forum server that SendHttp talks to; not the real service.

Reached as an HTTP proxy (https_proxy=http://127.0.0.1:PORT). SendHttp speaks HTTPS, so each
call comes as a CONNECT, then TLS with stubs/cert.pem and stubs/key.pem, which the README makes.
Usage: python3 stubs/forum_server.py PORT [ACCOUNTS_JSON]
"""
import hashlib, json, os, ssl, sys, threading
from http.cookies import SimpleCookie
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import urlsplit

accounts = {}
signed = set()
lock = threading.Lock()


def tbs_of(bduss):
    return hashlib.sha1(('tbs:' + bduss).encode('utf-8')).hexdigest()[:26]


def read_body(body):
    """The pairs of a signed body, or None when its sign does not match them."""
    head, _, sign = body.rpartition('&sign=')
    pairs = head.split('&') if head else []
    signed_text = ''.join(pairs) + 'tiebaclient!!!'
    if hashlib.md5(signed_text.encode('utf-8')).hexdigest().upper() != sign:
        return None
    return dict(pair.partition('=')[::2] for pair in pairs)


def forum_like(form):
    forums = accounts[form['BDUSS']]
    page_no, page_size = int(form['page_no']), int(form['page_size'])
    page = forums[(page_no - 1) * page_size:page_no * page_size]
    lists = {'gconforum': [], 'non-gconforum': []}
    for forum in page:
        lists[forum['list']].append({'name': forum['name'], 'id': forum['id']})
    return {'error_code': '0', 'error_msg': '', 'forum_list': lists,
            'has_more': 1 if page_no * page_size < len(forums) else 0}


def forum_sign(form):
    bduss = form['BDUSS']
    if form.get('tbs') != tbs_of(bduss):
        return {'error_code': '3', 'error_msg': 'tbs 校验失败'}
    if not any(f['name'] == form.get('kw') and f['id'] == form.get('fid') for f in accounts[bduss]):
        return {'error_code': '4', 'error_msg': '未关注该吧'}
    with lock:
        done = (bduss, form['fid']) in signed
        signed.add((bduss, form['fid']))
    if done:
        return {'error_code': '160002', 'error_msg': '今天已经签到过了'}
    return {'error_code': '0', 'error_msg': '签到成功'}


class Handler(BaseHTTPRequestHandler):
    protocol_version = 'HTTP/1.1'

    def reply(self, code, obj):
        data = json.dumps(obj, ensure_ascii=False).encode('utf-8')
        self.send_response(code)
        self.send_header('Content-Type', 'application/json; charset=utf-8')
        self.send_header('Content-Length', str(len(data)))
        self.end_headers()
        self.wfile.write(data)

    def do_GET(self):
        if urlsplit(self.path).path != '/dc/common/tbs':
            return self.reply(404, {})
        cookie = SimpleCookie(self.headers.get('Cookie', ''))
        bduss = cookie['BDUSS'].value if 'BDUSS' in cookie else ''
        self.reply(200, {'tbs': tbs_of(bduss), 'is_login': 1 if bduss in accounts else 0})

    def do_POST(self):
        action = {'/c/f/forum/like': forum_like, '/c/c/forum/sign': forum_sign}.get(urlsplit(self.path).path)
        if action is None:
            return self.reply(404, {})
        body = self.rfile.read(int(self.headers.get('Content-Length', 0))).decode('utf-8')
        form = read_body(body)
        if form is None:
            return self.reply(200, {'error_code': '2', 'error_msg': '签名错误'})
        if form.get('BDUSS') not in accounts:
            return self.reply(200, {'error_code': '1', 'error_msg': '用户未登录'})
        self.reply(200, action(form))


class Proxy(BaseHTTPRequestHandler):
    def do_CONNECT(self):
        self.send_response(200)
        self.end_headers()
        Handler(tls.wrap_socket(self.connection, server_side=True), self.client_address, self.server)
        self.close_connection = True


if __name__ == '__main__':
    path = sys.argv[2] if len(sys.argv) > 2 else os.path.join(os.path.dirname(__file__), 'accounts.json')
    with open(path, encoding='utf-8') as f:
        accounts = json.load(f)
    tls = ssl.SSLContext(ssl.PROTOCOL_TLS_SERVER)
    tls.load_cert_chain(*(os.path.join(os.path.dirname(__file__), name) for name in ('cert.pem', 'key.pem')))
    ThreadingHTTPServer(('127.0.0.1', int(sys.argv[1])), Proxy).serve_forever()
